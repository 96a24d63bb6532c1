using UnityEngine;

public class UIAgora : UIBase
{
}
