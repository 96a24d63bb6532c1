/*
 * Describes one load request for a CacheEntry: the target, scene flags and name, listeners,
 * dependency references and time spent loading. The target and dependencies are held as CacheRef
 * and cast to CacheEntry where read. Release invalidates those references and clears every field
 * so the object can be reused.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DecompressionEntry : PriorityQueueNode {
	
	public CacheEntry target { 
		get { return (CacheEntry)refTarget; }
		set { refTarget = value;  }
	}
	
	//실제 로딩에 사용하는 참조는 CacheEntry가 아니라 여기서 제공함 dependencies 
	//즉 외부에서는 빈 생성자로 진행해도 됨.
	
	private CacheRef refTarget;

	public bool scene = false;
	public bool additive = false;
	public bool removeDependencies = false;
	
	public string sceneName;
	
	public Action<UnityEngine.Object> assetListener;
	public Action<AsyncOperation> sceneListener;
	
	public List<CacheRef> dependencies = null; // 이건 별도로 만들어야 함.
	
	public long accessTicks;
	public AsyncOperation async;
	
	public DecompressionEntry() {

	}
	
	public void Release() {
		
		ClearDependencies();
		RemoveRef();
		
		target = null;
		scene = false;
		additive = false;
		removeDependencies = false;
		
		sceneName = null;
		assetListener = null;
		sceneListener = null;
		
		dependencies = null;

		accessTicks = 0;
		async = null;
	}
	
	public void RemoveRef()
	{
		if(refTarget != null) {
			refTarget.Invalidate();
		}
		
		//Dependency CacheEntry 들의 Ref삭제는 외부(DecompressionManager)에서 관리함.
	}
	
	/// <summary>
	/// Has no null check, so a target must be set.
	/// </summary>
	public bool IsValid()
	{
		return refTarget.IsValid();
	}
	
	public void ClearDependencies() 
	{
		if(dependencies != null) {
			for(int i=0; i < dependencies.Count; ++i){
				if(dependencies[i] != null) 
					dependencies[i].Invalidate();
			}
		}
	}
	
	/// <summary>
	/// A null list counts as complete; a FAILED dependency counts as done, and only WAIT or LOADING
	/// holds the load back.
	/// </summary>
	public bool IsCompletedDependencies()
	{
		if(dependencies == null) return true;
		
		for(int i=0; i < dependencies.Count; ++i){
			CacheEntry entry = (CacheEntry)dependencies[i];
			if(entry.state == CacheEntry.STATE.WAIT || entry.state == CacheEntry.STATE.LOADING) return false;
		}
		return true;
	}
}
