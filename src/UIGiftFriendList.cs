using UnityEngine;

public class UIGiftFriendList : UIBase
{
}
