using UnityEngine;

public class UIGameHUD : UIBase
{
}
