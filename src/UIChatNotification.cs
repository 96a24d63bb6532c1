using UnityEngine;

public class UIChatNotification : UIBase
{
}
