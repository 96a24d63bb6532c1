using UnityEngine;

public class UIShopPackage : UIBase
{
}
