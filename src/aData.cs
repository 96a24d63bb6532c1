/*
 * Plain data record for one file entry; it holds only fields and no logic.
 */
using UnityEngine;

public class aData {
	public int Id;
	public short VersionId;
	public int Version;
	public string FileName;
	public int Size;
}
