/*
 * Settings record for a group: build flags, build order and type, a size limit, and source, target
 * and filter strings.
 */
using UnityEngine;

/// <summary>
/// This attribute lets Unity serialize instances when they are fields of a serialized object.
/// </summary>
[System.Serializable]
public class aGroup {
	public short Id;
	public string Name;
	public bool IsBuilding;
	public bool SubFolder;
	public bool Dependence;
	public bool SetupInclude;
	public bool EnableMerge;
	public short BuildOrder;
	public aBuildType BuildType;
	public int LimitSize;
	public string Source;
	public string Target;
	public string Include;
	public string Exclude;
	public string IncludeDependence;
	public string ExcludeDependence;
}
