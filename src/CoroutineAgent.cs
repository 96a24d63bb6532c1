/*
 * Runs coroutines from delegates on this singleton. Each StartCoroutineDelegate overload wraps its
 * delegate, and an optional parameter, in an Info or WithParamInfo object. It then starts
 * RunCoroutine by its string name, and RunCoroutine invokes the delegate and returns its
 * enumerator. Because they are started by name, StopCoroutine("RunCoroutine") on this agent stops
 * them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
	
	public class CoroutineAgent : SingletonBase<CoroutineAgent> {
	
		public delegate IEnumerator CoroutineMethod();
		public delegate IEnumerator CoroutineMethod_With_Param(object obj);
	
		public class Info
		{ 
			public CoroutineMethod coroutineMethod;
			
			public Info(CoroutineMethod _method) { coroutineMethod = _method; }
		}
		
		public class WithParamInfo
		{ 
			public CoroutineMethod_With_Param coroutineMethod;
			public object param;
		}
		
	
		public void StartCoroutineDelegate(Info info)
		{
			StartCoroutine("RunCoroutine", info);
		}
		
		public void StartCoroutineDelegate(CoroutineMethod _coroutineMethod)
		{ 
			Info temp = new Info(_coroutineMethod);
					
			StartCoroutine("RunCoroutine", temp);
		}
		
		public void StartCoroutineDelegate(WithParamInfo withParamInfo)
		{
			StartCoroutine("RunCoroutine", withParamInfo);
		}
		
		public void StartCoroutineDelegate(CoroutineMethod_With_Param _coroutineMethod, object _param)
		{ 
			WithParamInfo temp = new WithParamInfo();
			temp.coroutineMethod = _coroutineMethod;
			temp.param = _param;
					
			StartCoroutine("RunCoroutine", temp);
		}
		
	
		IEnumerator RunCoroutine(Info info)
		{
			// The delegate is called when the coroutine starts, and Unity steps through the
			// enumerator it returns.
			return info.coroutineMethod();
		}
	
		IEnumerator RunCoroutine(WithParamInfo withParamInfo)
		{
			return withParamInfo.coroutineMethod(withParamInfo.param);
		}
	}
