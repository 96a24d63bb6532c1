using UnityEngine;

public class UIInventory : UIBase
{
}
