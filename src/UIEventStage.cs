using UnityEngine;

public class UIEventStage : UIBase
{
}
