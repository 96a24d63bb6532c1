/*
 * Holds package offer arrays in arrival order and opens one popup at a time; is_showing stays true
 * after a popup opens until ShowNext is called again, which opens the next queued offer.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Queue of package offers; shows them one after another in the package popup of their type.
/// </summary>
public class UIPackageMng : SingletonBase<UIPackageMng>
{
	Queue<JsonStruct.PackageInfo[]> packages = new Queue<JsonStruct.PackageInfo[]>();
	bool is_showing;

	public void AddPackage(JsonStruct.PackageInfo[] infos)
	{
		if (infos == null || infos.Length == 0 || infos[0] == null)
			return;
		packages.Enqueue(infos);
		if (!is_showing)
			ShowNext();
	}

	public void ShowNext()
	{
		is_showing = false;
		while (packages.Count > 0)
		{
			JsonStruct.PackageInfo[] infos = packages.Dequeue();
			// The first entry's type picks the popup for the whole array: SELECT_PACKAGE opens the
			// select popup, any other value the special one.
			UIMng.UIID id = infos[0].packagetype == (int)JsonStruct.PackageInfo.PACKAGE_TYPE.SELECT_PACKAGE ? UIMng.UIID.SELECT_PACKAGE : UIMng.UIID.SPECIAL_PACKAGE;
			UIPackage ui = SingletonBase<UIMng>.Inst.OpenUI<UIPackage>(id, true, true);
			// If the popup fails to open, that offer is dropped and the loop tries the next; an
			// empty queue leaves is_showing false.
			if (ui == null)
				continue;
			ui.Set(infos);
			is_showing = true;
			return;
		}
	}
}
