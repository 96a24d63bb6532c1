/*
 * Keeps debug toggles and camera vectors and stores them as one JSON string under the "Debug"
 * PlayerPrefs key. Load fills this instance from that string, Save writes and flushes it, and
 * Delete removes the key.
 */
using UnityEngine;
using Newtonsoft.Json;


public class DebugInfo
{
   public bool bFixedFrame ;
   public bool bBGMOn ;
   public bool bCamZoomFixed ;
   public Vector3 vAngle ;
   public Vector3 vAtPosOffset ;

   public DebugInfo()
   {
   }
   public void Init()
   {
      bFixedFrame = false ;
      bBGMOn = true ;
      bCamZoomFixed = true ;
      vAngle = Vector3.zero ;
      vAtPosOffset = Vector3.zero ;
   }

   public void Copy(DebugInfo info)
   {
      bFixedFrame = info.bFixedFrame ;
      bBGMOn = info.bBGMOn ;
      bCamZoomFixed = info.bCamZoomFixed ;
      vAngle = info.vAngle ;
      vAtPosOffset = info.vAtPosOffset ;
   }

   public void Load()
   {
      // With no stored key, "{}" deserializes to a non-null object whose fields keep C# defaults
      // (all false, zero vectors), so Init runs only when deserialization returns null.
      string strVal = PlayerPrefs.GetString ("Debug", "{}");
      DebugInfo l_DebugInfo = JsonConvert.DeserializeObject<DebugInfo> (strVal);
      if (l_DebugInfo != null)
         Copy (l_DebugInfo);
      else
         Init ();
   }

   public void Save()
   {
      string strVal = JsonConvert.SerializeObject (this, Newtonsoft.Json.Formatting.None, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
      PlayerPrefs.SetString ("Debug", strVal);
      PlayerPrefs.Save ();
   }

   public void Delete()
   {
      PlayerPrefs.DeleteKey ("Debug");
   }
}
