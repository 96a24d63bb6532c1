using UnityEngine;

public class UIStageList : UIBase
{
}
