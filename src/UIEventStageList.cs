using UnityEngine;

public class UIEventStageList : UIBase
{
}
