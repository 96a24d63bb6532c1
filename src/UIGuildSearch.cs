using UnityEngine;

public class UIGuildSearch : UIBase
{
}
