using UnityEngine;

public class UISiegeSetting : UIBase
{
}
