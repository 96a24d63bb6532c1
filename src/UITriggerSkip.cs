using UnityEngine;

public class UITriggerSkip : UIBase
{
}
