/*
 * Mini map icon that follows one transform. Each frame it places itself through
 * UIMiniMap.WorldToObjectLocalPosition, and once its target is gone it returns to the map's pool,
 * or is destroyed if no map exists.
 */
using UnityEngine;

public class UIMiniMapInfo : MonoBehaviour
{
	public UISprite img_icon;

	public Transform target;

	void Update()
	{
		if(target == null || SingletonBase<UIMiniMap>.Get == null)
		{
			Collection();
			return;
		}

		Vector3 un_imp = SingletonBase<UIMiniMap>.Get.WorldToObjectLocalPosition(target.position);
		transform.localPosition = un_imp;
	}

	public void Set(Transform _target, Color color)
	{
		target = _target;
		if(img_icon)
			img_icon.color = color;
		if(!gameObject.activeSelf)
			gameObject.SetActive(true);
	}

	void Collection()
	{
		if(SingletonBase<UIMiniMap>.Get)
			SingletonBase<UIMiniMap>.Get.Collection(this);
		else
			GameObject.Destroy(gameObject);
	}
}
