using UnityEngine;

public class UIInventoryItemInfo : UIBase
{
}
