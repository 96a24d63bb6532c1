using UnityEngine;

public class UIChat_mini : UIBase
{
}
