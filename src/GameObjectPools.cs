/*
 * Pools MonoBehaviour components of one type. GetObject reuses a queued instance or builds a new
 * one through the create callback, and PutObject queues the instance again under a holder
 * GameObject. Init must run first, because it creates the queue and the holder.
 */
using UnityEngine;

public class GameObjectPools<T> where T : MonoBehaviour
{
	public delegate T OnCreate();

	GameObject m_GameObjects;
	SafeQueue<T> m_objects;
	OnCreate m_OnCreate;
	System.Action<T> m_OnReset;
	System.Action<T> m_OnDesotry;

	public GameObjectPools() {}

	public void Init(string name, Transform parent, OnCreate OnCreate, System.Action<T> OnReset = null, System.Action<T> OnDesotry = null)
	{
		m_GameObjects = new GameObject(name);
		m_GameObjects.transform.parent = parent;

		m_objects = new SafeQueue<T>();
		m_OnCreate = OnCreate;
		m_OnReset = OnReset;
		m_OnDesotry = OnDesotry;
	}

	public T GetObject()
	{
		T t = null;
		if(m_objects.Dequeue(out t))
		{
		}
		else
		{
			if(m_OnCreate != null)
			{
				t = m_OnCreate();
			}
		}

		// The reset callback runs on every handout, whether the instance came from the queue or
		// was just created.
		if(m_OnReset != null)
		{
			m_OnReset(t);
		}

		return t;
	}

	public void PutObject(T item)
	{
		if(m_OnDesotry != null)
		{
			m_OnDesotry(item);
		}

		if(m_GameObjects)
		{
			Util.SetChild(m_GameObjects, item.gameObject);
		}
		m_objects.Enqueue(item);
	}

	public bool Contains(T item)
	{
		return m_objects.Contains(item);
	}
}
