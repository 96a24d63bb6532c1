/*
 * Queues batches of resource paths and loads them one path at a time through
 * ResourceManager.LoadAsync. Each result can be instantiated under a shared holder object. Each
 * INFO is one batch, and only infos[0] is loaded, tracked by loading_info. After each finished
 * part, LoadPart is invoked again 0.1 seconds later until the batch is done. Then the batch
 * callback receives the path-to-object map, and Del removes the batch, which starts the next one.
 * Disabling the component clears every queued batch, and loading proceeds only while the component
 * is enabled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AsyncLoadHelper : SingletonBase<AsyncLoadHelper>
{
	public class LOAD_INFO
	{
		public bool						is_instantiate;
		/// <summary>
		/// Set when this path's request is issued, so a later run of LoadPart does not request it
		/// again.
		/// </summary>
		public bool						is_loading;
		public string					path;

		public LOAD_INFO(bool _is_instantiate, string _path)
		{
			is_instantiate	= _is_instantiate;
			path 			= _path;
		}
	}

	public delegate void LoadCompleteHandler( object user_data, Dictionary<string, UnityEngine.Object> loaded_objects );

	public class INFO
	{
		public object									user_data;
		public MonoBehaviour							receiver;
		public LoadCompleteHandler						On_LoadComplete;

		/// <summary>
		/// Counts finished parts. The helper's LoadPart starts its scan at this value, so it is
		/// also the index of the next path to request.
		/// </summary>
		public int										load_complete_count;
		public List<LOAD_INFO>							load_infos = new List<LOAD_INFO>();
		public Dictionary<string, UnityEngine.Object>	loaded_objects = new Dictionary<string, UnityEngine.Object>();

		/// <summary>
		/// Empty or already loaded paths are skipped but still counted, so every path raises
		/// load_complete_count once.
		/// </summary>
		public void	LoadPart(bool is_instantiate, string path, UnityEngine.Object result, Transform parent)
		{
			if( StringMng.IsEmpty( path ) )
			{
				result = null;
				++load_complete_count;
				return;
			}

			if( loaded_objects.ContainsKey( path ) )
			{
				result = null;
				++load_complete_count;
				return;
			}

			UnityEngine.Object object_value = null;
			// Only a non-null result is instantiated. With is_instantiate set and a null result,
			// the null itself is stored.
			if( is_instantiate && result )
			{
				object_value = GameObject.Instantiate( result );

				GameObject game_object = object_value as GameObject;
				if( game_object != null )
				{
					game_object.transform.parent = parent;
				}
			}
			else
			{
				object_value = result;
			}

			loaded_objects[ path ] = object_value;

			++load_complete_count;
		}

		public void LoadComplete()
		{
			if( On_LoadComplete != null )
			{
				On_LoadComplete( user_data, loaded_objects );
			}
		}

		public bool	IsLoadComplete()
		{
			// Loading is done once the count of finished parts reaches the number of paths to
			// load.
			return load_infos.Count <= load_complete_count;
		}

		public bool	IsValid(int index, string path)
		{
			// Rejects a late async callback whose index no longer points at the same path, for
			// example after the batch was cleared.
			return (Util.IsInOfIndex( load_infos.Count, index ) && load_infos[ index ].path == path);
		}

		public void	Clear()
		{
			for( int count = load_infos.Count, index = 0; index < count; ++index )
			{
				string path = load_infos[ index ].path;
				if( loaded_objects.ContainsKey( path ) )
				{
					loaded_objects[ path ] = null;
				}
			}

			load_infos.Clear();
			loaded_objects.Clear();
			load_complete_count = 0;
		}

		public void	RemoveLoadedObjects()
		{
			for( int count = load_infos.Count, index = 0; index < count; ++index )
			{
				string path = load_infos[ index ].path;
				// Only instantiated copies are destroyed; entries stored as plain loaded resources
				// are left alone.
				if( load_infos[ index ].is_instantiate && loaded_objects.ContainsKey( path ) ) GameObject.Destroy( loaded_objects[ path ] );
			}
		}
	}

	List<INFO>				infos = new List<INFO>();
	List<int>				remove_indexs = new List<int>();

	INFO					loading_info;

	enum STATE
	{
		WAITING,
		LOADING,
	}
	STATE					state = STATE.WAITING;

	GameObject				loaded_object_parent;
	GameObject				Loaded_Object_Parent
	{
		get
		{
			if( loaded_object_parent == null )
			{
				loaded_object_parent = new GameObject( "Loaded_Object" );
				loaded_object_parent.transform.parent = transform;
			}
			
			return loaded_object_parent;
		}
	}
	
	public void	SetEnableDelay(float time)
	{
		// SetEnable re-enables the component, and OnEnable then resumes any queued batches.
		Invoke( "SetEnable", time );
	}
	
	void	SetEnable()
	{
		this.enabled = true;
	}
	
	void	OnEnable()
	{
		if( infos.Count > 0 )
		{
			LoadStart();
		}
	}

	void	OnDisable()
	{
		CancelInvoke();
		// Disabling therefore discards queued batches rather than pausing them.
		Clear();
	}

	public void	Clear()
	{
		for( int count = infos.Count, index = 0; index < count; ++index )
		{
			infos[ index ].Clear();
		}

		infos.Clear();

		// Destroys the holder together with every instantiated object parented under it. The
		// Loaded_Object_Parent property recreates it on next use.
		UnityEngine.Object.Destroy( loaded_object_parent );

		state = STATE.WAITING;

		this.enabled = false;
	}

	public void	Add(INFO info)
	{
		// A batch with nothing to load completes at once and never enters the queue.
		if( info.load_infos == null || info.load_infos.Count == 0 )
		{
			info.LoadComplete();
			return;
		}

		remove_indexs.Clear();
		for( int count = info.load_infos.Count, index = 0; index < count; ++index )
		{
			if( StringMng.IsEmpty( info.load_infos[ index ].path ) )
			{
				remove_indexs.Add( index );
			}
		}
		// Removes from the highest recorded index down so earlier removals don't shift later
		// positions. For example, empty paths at 1 and 3 are removed as 3, then 1.
		for( int count = remove_indexs.Count - 1, index = count; index >= 0; --index )
		{
			info.load_infos.RemoveAt( remove_indexs[ index ] );
		}

		infos.Add( info );

		// Only a batch added to an empty queue starts loading. Later batches wait until Del
		// finishes the head and starts the next one.
		if( infos.Count == 1 )
		{
			LoadStart();
		}
	}

	public void	Insert(INFO info)
	{
		if( infos.Count > 0 )
		{
			// Index 1 places the batch right after the one being loaded, so it runs next without
			// interrupting infos[0].
			infos.Insert( 1, info );
		}
		else
		{
			Add( info );
		}
	}
	
	public void	Del(MonoBehaviour receiver)
	{
		for( int count = infos.Count, index = 0; index < count; ++index )
		{
			if( infos[index].receiver == receiver )
			{
				Del( index, true );
				break;
			}
		}
	}

	public void	Del(INFO info)
	{
		for( int index = 0; index < infos.Count; ++index )
		{
			if( infos[ index ] == info )
			{
				Del( index, false );
				break;
			}
		}
	}

	public void	Del(int index, bool remove_loaded_objects = false)
	{
		if(index < 0 )
		{
			return;
		}

		if( loading_info == infos[ index ] )
		{
			loading_info = null;
		}
		
		if( remove_loaded_objects )
		{
			infos[ index ].RemoveLoadedObjects();
		}
		
		infos[ index ].Clear();
		infos.RemoveAt( index );

		// Removing the head batch drops the LOADING state so that LoadStart below can begin the
		// new head.
		if( index == 0 )
		{
			state = STATE.WAITING;
		}

		if( infos.Count == 0 )
		{
			state = STATE.WAITING;
		}

		if( infos.Count > 0 )
		{
			LoadStart();
		}
	}

	void	LoadStart()
	{
		if( !this.enabled )
		{
			return;
		}
		
		if( state == STATE.LOADING )
		{
			return;
		}

		state = STATE.LOADING;

		LoadPart();
	}

	void	LoadPart()
	{
		if( infos.Count == 0 )
		{
			return;
		}

		loading_info = infos[ 0 ];

		int count = loading_info.load_infos.Count;
		if( count == 0 )
		{
			LoadComplete(0, null);
			return;
		}

		// Starts at the completed count, so only the next unfinished path is requested. The break
		// below limits each call to one request.
		for( int index = loading_info.load_complete_count; index < count; ++index )
		{
			if( loading_info.load_infos[ index ].is_loading )
			{
				continue;
			}

			loading_info.load_infos[ index ].is_loading = true;

			string path = loading_info.load_infos[ index ].path;
			if( StringMng.IsEmpty( path ) )
			{
				LoadComplete(index, null);
				return;
			}

			SingletonBase<ResourceManager>.Inst.LoadAsync(path,
														i => {
															// Results that arrive after the component is
															// disabled are dropped.
															if( !this.enabled )
															{ 
																i = null;
																return;
															}

															if( loading_info == null || !loading_info.IsValid( index, path ) )
															{
																i = null;
																return;
															}
															
															LoadComplete(index, i);
														}
														, 5000
			);

			break;
		}
	}
	
	void	LoadComplete(int index, UnityEngine.Object result)
	{
		// While the head batch has paths, this records the part and, if any remain, schedules the
		// next request and returns.
		if( infos.Count != 0 && loading_info.load_infos.Count > 0 )
		{
			bool is_instantiate = loading_info.load_infos[ index ].is_instantiate;
			string path = loading_info.load_infos[ index ].path;
			loading_info.LoadPart( is_instantiate, path, result, Loaded_Object_Parent.transform );
			
			if( !loading_info.IsLoadComplete() )
			{
				Invoke
				(
					"LoadPart"
					, 0.1f
				);
				return;
			}
		}
		
		// Fires the batch callback, then Del removes the batch and starts the next one.
		loading_info.LoadComplete();
		Del( loading_info );
	}
}
