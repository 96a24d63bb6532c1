using UnityEngine;

public class UIEvolveBox : UIBase
{
}
