using UnityEngine;

public class UISiegeTeamSetting : UIBase
{
}
