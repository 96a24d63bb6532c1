using UnityEngine;

public class UICharacterInfo : UIBase
{
}
