/*
 * Plain record of one version entry for a platform and sub-target; it holds only fields.
 */
using UnityEngine;

public class aVersion{
	public short Id;
	public string Name;
	public aPlatform Platform;
	public aSubTarget SubTarget;
	public int Version;
	public int MiniVersion;
	public string AppVersion;
	public int Count;
}
