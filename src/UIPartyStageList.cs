using UnityEngine;

public class UIPartyStageList : UIBase
{
}
