using UnityEngine;

public class UIShopMini : UIBase
{
}
