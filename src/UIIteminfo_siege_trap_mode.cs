/*
 * Item-info panel that keeps all of the base class behaviour unchanged.
 */
using UnityEngine;
using I2.Loc;

public class UIIteminfo_siege_trap_mode : UIIteminfo_base
{
	
}
