using UnityEngine;

public class UINotice : UIBase
{
}
