using UnityEngine;

public class UIMailList : UIBase
{
}
