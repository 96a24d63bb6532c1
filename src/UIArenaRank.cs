using UnityEngine;

public class UIArenaRank : UIBase
{
}
