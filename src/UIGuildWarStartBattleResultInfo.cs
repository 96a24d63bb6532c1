using UnityEngine;

public class UIGuildWarStartBattleResultInfo : UIBase
{
}
