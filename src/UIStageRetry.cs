using UnityEngine;

public class UIStageRetry : UIBase
{
}
