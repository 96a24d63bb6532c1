using UnityEngine;

public class UISiegeSkillList : UIBase
{
}
