/*
 * Pools ItemDrop3D objects by prefab path and spawns money as coins. DropMoney splits an amount
 * into coins worth at most coin_per_money each. It drops them all at once, or one per
 * coroutine_wait_time while following the source transform. Active objects sit in drop_items and
 * idle ones in drop_item_collections. Collection moves an object from the active list to the idle
 * list. On scene change, GarbageCollection destroys both sets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class ItemDrop3DMng : SingletonBase<ItemDrop3DMng> {

	private const string money_path = "Entity/MO_PR/MO_PR_PR_Coin.prefab";
	GameObject ItemDrop3Ds;
	List<ItemDrop3D> drop_items = new List<ItemDrop3D>();
	Dictionary<string, List<ItemDrop3D>> drop_item_collections = new Dictionary<string, List<ItemDrop3D>>();
	public bool coroutine = true;
	public float coroutine_wait_time = 0.01f;
	void Awake()
	{
		ItemDrop3Ds = new GameObject("ItemDrop3Ds");
		ItemDrop3Ds.transform.parent = this.transform;
	}
	// Use this for initialization
	void Start () {
		// Subscribing here ties pool cleanup to scene changes; OnDestroy removes the handler so
		// the resource manager does not call into a destroyed manager.
		SingletonBase<ResourceManager>.Inst.sceneChange += GarbageCollection;
	}
	protected override void OnDestroy()
	{
		if (SingletonBase<ResourceManager>.Get != null) {
			SingletonBase<ResourceManager>.Get.sceneChange -= GarbageCollection;
		}
		base.OnDestroy();
	}
	ItemDrop3D GetItemDrop(string path)
	{
		ItemDrop3D itemDrop3D = null;
		
		// Reuses the first idle object for this path before instantiating, moving it to the active
		// list so GarbageCollection can still find it.
		if( drop_item_collections.ContainsKey(path) && drop_item_collections[path].Count > 0)
		{
			itemDrop3D = drop_item_collections[path][0];
			drop_items.Add(itemDrop3D);
			drop_item_collections[path].Remove(itemDrop3D);
			return itemDrop3D;
		}
		var go = Util.Instantiate<GameObject>(path);
		if( go)
		{
			// New instances get the component added at runtime and are parented under the
			// ItemDrop3Ds holder object.
			itemDrop3D = go.AddComponent<ItemDrop3D>();
		}
		if( itemDrop3D)
		{
			itemDrop3D.transform.parent = ItemDrop3Ds.transform;
			itemDrop3D.path = path;
		}
		drop_items.Add(itemDrop3D);
		return itemDrop3D;
	}
	ItemDrop3D GetMoneyDrop()
	{
		return GetItemDrop(money_path);
	}
	
	public void DropMoney(Transform transform , Vector3 pos , int money, int coin_per_money)
	{
		if( coroutine)
		{
			// The weak reference lets the coroutine follow the source's position without keeping
			// it alive; once the transform is gone, its last known position is used.
			StartCoroutine(DropMoneyCoroutine(new System.WeakReference(transform),pos , money, coin_per_money));
		}
		else
		{
			// For example, money 250 with coin_per_money 100 drops coins worth 100, 100 and 50.
			while( money > 0)
			{
				int t_money = Mathf.Min( money, coin_per_money);
				DropCoin(pos , t_money);
				money -= t_money;
			}
		}
	}
	IEnumerator DropMoneyCoroutine(System.WeakReference transform_ref ,Vector3 pos , int money, int coin_per_money)
	{
		while( money > 0)
		{
			{
				if (transform_ref != null) {
					Transform t_transform = transform_ref.Target as Transform;
					if (t_transform != null) {
						pos = t_transform.position;
					}
				}
				int t_money = Mathf.Min( money, coin_per_money);
				DropCoin(pos , t_money);
				money -= t_money;
			}
			yield return new WaitForSeconds( coroutine_wait_time);
		}
	}
	void DropCoin(Vector3 pos , int money)
	{
		ItemDrop3D itemDrop3D = GetMoneyDrop();
		if( itemDrop3D == null)
		{
			return;
		}
		itemDrop3D.money = money;
		// Launch velocity is random within ±3 horizontally and 11 to 13 upward; each torque axis
		// gets a random sign and a magnitude of 20 to 30; both are applied as instant velocity
		// changes in Drop.
		float f_x = UnityEngine.Random.Range(-3f , 3f);
		float f_y = UnityEngine.Random.Range(11f , 13f);
		float f_z = UnityEngine.Random.Range(-3f , 3f);
		
		float t_x = ( UnityEngine.Random.value > 0.5f ? -1 : 1) *  UnityEngine.Random.Range(20f , 30f);
		float t_y = ( UnityEngine.Random.value > 0.5f ? -1 : 1) *  UnityEngine.Random.Range(20f , 30f);
		float t_z = ( UnityEngine.Random.value > 0.5f ? -1 : 1) *  UnityEngine.Random.Range(20f , 30f);
		
		Vector3 force = new Vector3(f_x * 1, f_y * 1, f_z * 1);
		Vector3 torque = new Vector3(t_x, t_y, t_z);
		
		if( itemDrop3D.gameObject.rigidbody != null)
		{
			itemDrop3D.Drop(pos , force, torque);
		}
	}

	public void Collection(ItemDrop3D itemDrop3D)
	{
		if( itemDrop3D == null)
			return;

		// Deactivating makes OnEnable clear the coin's collection flag when it is reused.
		itemDrop3D.gameObject.SetActive( false);
		string path = itemDrop3D.path;

		if( drop_item_collections.ContainsKey(path) == false)
		{
			drop_item_collections[path] = new List<ItemDrop3D>();
		}
		drop_item_collections[path].Add(itemDrop3D);
		drop_items.Remove(itemDrop3D);
	}

	public void GarbageCollection()
	{
		// Stops pending coin coroutines first, so they cannot spawn coins into the lists that are
		// being cleared.
		StopAllCoroutines();
		if( drop_items.Count > 0)
		{
			for( int i = 0; i < drop_items.Count;i++)
			{
				ItemDrop3D itemDrop3D = drop_items[i];
				if( itemDrop3D != null)
				{
					Destroy(itemDrop3D.gameObject);
				}
			}
			drop_items.Clear();
		}
		foreach(KeyValuePair<string, List<ItemDrop3D>> keyValuePair in drop_item_collections)
		{
			for( int i = 0; i < keyValuePair.Value.Count;i++)
			{
				ItemDrop3D itemDrop3D = keyValuePair.Value[i];
				if( itemDrop3D != null)
				{
					Destroy(itemDrop3D.gameObject);
				}
			}
			keyValuePair.Value.Clear();
		}
		drop_item_collections.Clear();
	}

	public void PreLoading()
	{
		// All 50 coins are taken before any is returned, because returning each one right away
		// would let the next request reuse it instead of creating a new instance.
		const int count = 50;
		ItemDrop3D[] itemDrop3D = new ItemDrop3D[count];
		for( int i = 0; i < count;i++)
		{
			itemDrop3D[i] = this.GetMoneyDrop();
		}
		for( int i = 0; i < count;i++)
		{
			Collection(itemDrop3D[i]);
		}
	}
}
