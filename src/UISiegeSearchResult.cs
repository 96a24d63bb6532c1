using UnityEngine;

public class UISiegeSearchResult : UIBase
{
}
