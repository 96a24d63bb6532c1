using UnityEngine;

public class UIStageRank : UIBase
{
}
