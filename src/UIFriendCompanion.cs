using UnityEngine;

public class UIFriendCompanion : UIBase
{
}
