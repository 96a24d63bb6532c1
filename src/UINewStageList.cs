using UnityEngine;

public class UINewStageList : UIBase
{
}
