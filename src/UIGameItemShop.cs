using UnityEngine;

public class UIGameItemShop : UIBase
{
}
