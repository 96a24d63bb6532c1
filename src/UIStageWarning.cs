using UnityEngine;

public class UIStageWarning : UIBase
{
}
