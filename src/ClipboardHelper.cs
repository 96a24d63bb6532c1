/*
 * Reads and writes the system clipboard through the clipBoard property. The reflected property is
 * looked up once and kept in a static field, so later gets and sets reuse it.
 */
using System;
using System.Reflection;
using UnityEngine;

// Accesses the internal "systemCopyBuffer" property of GUIUtility through reflection
// to read and write the system clipboard.
public class ClipboardHelper 
{	
	static PropertyInfo m_systemCopyBufferProperty = null;

	private static PropertyInfo GetSystemCopyBufferProperty()
	{
		if(m_systemCopyBufferProperty == null)
		{

			Type T = typeof(GUIUtility);
			m_systemCopyBufferProperty = T.GetProperty( "systemCopyBuffer", 
			                                           BindingFlags.Static | BindingFlags.NonPublic );
			// A failed lookup throws to the caller of clipBoard and leaves the field null, so the
			// next access tries the lookup again.
			if(m_systemCopyBufferProperty == null)
				throw new Exception("Can't access internal member 'GUIUtility.systemCopyBuffer' it may have been removed / renamed" );
			
		}

		return m_systemCopyBufferProperty;
	}
	
	public static string clipBoard 
	{ 
		get 
		{ 
			PropertyInfo P = GetSystemCopyBufferProperty();
			return (string)P.GetValue(null,null);
		}
		set
		{
			PropertyInfo P = GetSystemCopyBufferProperty();
			P.SetValue(null,value,null);
		}
	}
}
