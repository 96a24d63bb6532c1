using UnityEngine;

public class UIGuild : UIBase
{
}
