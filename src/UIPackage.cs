using UnityEngine;

public class UIPackage : UIBase
{
}
