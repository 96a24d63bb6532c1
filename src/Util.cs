/*
 * Static helpers used across the game: index and range maths, basis-point rates, random rolls,
 * named timing, byte merging, conversion between server structs and Unity types, server-day dates,
 * animation-event value parsing, file operations, object creation and parenting, and camera and
 * colour maths. Most helpers stand alone; the only shared state is the stopwatch dictionary that
 * BeginTick and EndTick share by name. The file helpers log failures and return false instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using UnityEngine;

public static partial class Util
{
    public static bool IsOutOfIndex(int length, int index)
    {
        // Example: length 3 accepts 0 to 2; -1 and 3 are out.
        return index < 0 || index >= length;
    }

    public static bool IsInOfIndex(int length, int index)
    {
        return !IsOutOfIndex(length, index);
    }

    // Table rates are basis points: 10000 = 1.0.
    public static float BasisPoint(float value)
    {
        // Example: 2500 becomes 0.25.
        return value * 0.0001f;
    }

    public static float BasisPoint(float value, float min, float max)
    {
        return Mathf.Clamp(BasisPoint(value), min, max);
    }

    // rate is a fraction, 1 always succeeds and 0 never.
    public static bool IsRandomSuccess(float rate)
    {
        // Example: a rate of 0.3 succeeds about three times in ten.
        return UnityEngine.Random.Range(0.0f, 1.0f) < rate;
    }

    public static float Percentage(float value, float min, float max)
    {
        // Equal bounds give 0 rather than dividing by zero; example: 15 in 10..20 gives 0.5, and
        // 25 clamps to 1.
        return max == min ? 0.0f : Mathf.Clamp01((value - min) / (max - min));
    }

    public static float ToValue(float value, float from_min, float from_max, float to_min, float to_max)
    {
        // Example: 15 in 10..20 mapped to 0..100 gives 50; values outside the source range land on
        // the target's ends.
        return Mathf.Lerp(to_min, to_max, Percentage(value, from_min, from_max));
    }

    private static readonly Dictionary<string, Stopwatch> s_Ticks = new Dictionary<string, Stopwatch>();

    public static void BeginTick(string name)
    {
        // A second BeginTick with the same name replaces the watch and restarts the timing.
        s_Ticks[name] = Stopwatch.StartNew();
    }

    public static void EndTick(string name)
    {
        Stopwatch watch;
        // An EndTick without a matching BeginTick logs nothing; removing the entry makes each
        // begin log only once.
        if (s_Ticks.TryGetValue(name, out watch))
        {
            s_Ticks.Remove(name);
            UnityEngine.Debug.Log(string.Format("{0} : {1}ms", name, watch.ElapsedMilliseconds));
        }
    }

    public static byte[] getMergePacket(byte[] a, byte[] b)
    {
        // When one side is null the other array itself is returned, not a copy; both null returns
        // null.
        if (a == null) return b;
        if (b == null) return a;
        byte[] ret = new byte[a.Length + b.Length];
        Buffer.BlockCopy(a, 0, ret, 0, a.Length);
        Buffer.BlockCopy(b, 0, ret, a.Length, b.Length);
        return ret;
    }

    public static Vector3 To_Vector3(JalbeRix.Struct._VECTOR3 v)
    {
        // A null struct becomes the zero vector.
        return v == null ? Vector3.zero : new Vector3(v.x, v.y, v.z);
    }

    public static void To_VECTOR3(Vector3 v, ref JalbeRix.Struct._VECTOR3 o)
    {
        // A null target is replaced through the ref, so the caller receives the new instance.
        if (o == null)
            o = new JalbeRix.Struct._VECTOR3();
        o.x = v.x;
        o.y = v.y;
        o.z = v.z;
    }

    public static void To_CHARACTER_INFO(Character character, JalbeRix.Struct._CLIENT_CHARACTER_INFO info)
    {
        if (character == null || info == null)
            return;
        info.is_player = character.info.is_player;
        info.player_id = character.info.player_id;
        info.team_id = character.info.team_id;
        info.sequence_id = character.info.sequence_id;
    }

    // The time of day is HHMM on the server's current day.
    public static DateTime GetDateTime(int hhmm)
    {
        DateTime today = SingletonBase<GameDataMng>.Inst.cur_server_time.Date;
        // Example: 1435 gives 14 hours and 35 minutes after midnight of the server date; minutes
        // above 59 carry into the next hour.
        return today.AddHours(hhmm / 100).AddMinutes(hhmm % 100);
    }

    public static DateTime GetDateTime(JalbeRix.Struct._DATETIME t)
    {
        // A null value or a year of 0 or less returns DateTime.MinValue as "no date".
        if (t == null || t.nYear <= 0)
            return DateTime.MinValue;
        // Hours, minutes and seconds are added rather than passed to the constructor, so values
        // past their range carry over.
        return new DateTime(t.nYear, Mathf.Clamp(t.nMonth, 1, 12), Mathf.Clamp(t.nDay, 1, 31)).AddHours(t.nHour).AddMinutes(t.nMinute).AddSeconds(t.nSecond);
    }

    public static string GetItemDropPath(JalbeRix.Enum.eSYSTEMTYPE type, int stage_id, bool title)
    {
        string path;
        // Only the two stage system types look up a stage; any other type uses its enum name as
        // the localization key.
        _TABLE_STAGE tb_stage = (type == JalbeRix.Enum.eSYSTEMTYPE.SYSTEMTYPE_STAGE_MONSTER || type == JalbeRix.Enum.eSYSTEMTYPE.SYSTEMTYPE_STAGE_ITEM) ? TableManager.Inst.m_TABLE_STAGE.Find(stage_id) : null;
        if (tb_stage != null)
            path = I2.Loc.ScriptLocalization.Get(tb_stage.szStageName);
        else
            path = I2.Loc.ScriptLocalization.Get(type.ToString());
        // An empty localization falls back to the raw enum name.
        if (string.IsNullOrEmpty(path))
            path = type.ToString();
        // Outside titles the name is wrapped in brackets, e.g. "[name]".
        return title ? path : StringMng.Format("[{0}]", path);
    }

    // Converts an animation-event parameter to the field's type (enums by number or name,
    // Vector3 as written by Vector3.ToString).
    public static object GetValue(string parameter, TypeCode code, string type_name)
    {
        Type type = string.IsNullOrEmpty(type_name) ? null : FindType(type_name);
        if (type != null && type.IsEnum)
        {
            int number;
            // A numeric parameter such as "2" becomes the enum member with value 2; otherwise the
            // text is matched by member name ignoring case, and Enum.Parse throws on an unknown
            // name.
            if (int.TryParse(parameter, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                return Enum.ToObject(type, number);
            return Enum.Parse(type, parameter, true);
        }
        if (code == TypeCode.Object)
        {
            if (type == typeof(Vector3))
            {
                // Example: "(1.5, 0, -2)" becomes (1.5, 0, -2); missing or unreadable parts become
                // 0.
                string[] v = parameter.Trim('(', ')', ' ').Split(',');
                return new Vector3(ParseFloat(v, 0), ParseFloat(v, 1), ParseFloat(v, 2));
            }
            // Object-coded types other than Vector3 are not converted.
            return null;
        }
        if (code == TypeCode.String)
            return parameter;
        if (string.IsNullOrEmpty(parameter))
            return code == TypeCode.Empty ? null : Convert.ChangeType(0, code, CultureInfo.InvariantCulture);
        // Invariant culture makes "1.5" read the same on every device locale; unreadable text
        // throws.
        return Convert.ChangeType(parameter, code, CultureInfo.InvariantCulture);
    }

    private static float ParseFloat(string[] values, int index)
    {
        float f;
        return index < values.Length && float.TryParse(values[index], NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0.0f;
    }

    private static Type FindType(string full_name)
    {
        // Without an assembly-qualified name Type.GetType searches only the calling assembly and
        // the core library, so every loaded assembly is searched next.
        Type type = Type.GetType(full_name);
        if (type != null)
            return type;
        foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            type = assembly.GetType(full_name);
            if (type != null)
                return type;
        }
        return null;
    }

    #region Files

    public static bool DirectoryCreate(string path)
    {
        try
        {
            // Errors such as a bad path or missing permission are logged and reported as false.
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
            return true;
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError(e.Message);
            return false;
        }
    }

    public static bool DirectoryDelete(string path)
    {
        try
        {
            // Deletes recursively, contents included.
            if (Directory.Exists(path))
                Directory.Delete(path, true);
            return true;
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError(e.Message);
            return false;
        }
    }

    public static bool FileWriteAllBytes(string path, byte[] bytes, string error_key)
    {
        try
        {
            string dir = Path.GetDirectoryName(path);
            // DirectoryCreate's result is not checked; a failure there surfaces as the write's
            // exception, which is logged with the localized error_key text.
            if (!string.IsNullOrEmpty(dir))
                DirectoryCreate(dir);
            File.WriteAllBytes(path, bytes);
            return true;
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError(string.Format("{0} {1}: {2}", I2.Loc.ScriptLocalization.Get(error_key), path, e.Message));
            return false;
        }
    }

    // Less than 50 MB left where the game keeps its data.
    public static bool IsDiskFull()
    {
        try
        {
            DriveInfo drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(Application.persistentDataPath)));
            // 50 * 1024 * 1024 = 52,428,800 bytes, and the L keeps the product in long; any error
            // while reading the drive reports "not full".
            return drive.AvailableFreeSpace < 50L * 1024 * 1024;
        }
        catch (Exception)
        {
            return false;
        }
    }

    #endregion

    #region Objects

    public static GameObject FindOrCreate(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go == null)
        {
            go = new GameObject(name);
            // Only a newly created object is kept across scene loads; one found by name is
            // returned as it is.
            UnityEngine.Object.DontDestroyOnLoad(go);
        }
        return go;
    }

    public static T GetOrAddComponent<T>(GameObject go) where T : Component
    {
        T component = go.GetComponent<T>();
        // Adds a component only when none exists, so repeated calls share one component.
        return component != null ? component : go.AddComponent<T>();
    }

    public static void SetChild(GameObject parent, GameObject child)
    {
        // A null parent moves the child to the scene root.
        SetChild(parent != null ? parent.transform : null, child);
    }

    public static void SetChild(Transform parent, GameObject child)
    {
        if (child == null)
            return;
        Transform t = child.transform;
        // The local transform is reset after parenting so the child sits at the parent's origin at
        // unit scale, and the layer is copied from the parent.
        t.parent = parent;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        if (parent != null)
            child.layer = parent.gameObject.layer;
    }

    public static T Instantiate<T>(string path) where T : UnityEngine.Object
    {
        GameObject go = InstantiateGameObject(path);
        if (go == null)
            return null;
        // GameObject or Object requests return the instance itself; any other type returns that
        // component or null.
        if (typeof(T) == typeof(GameObject) || typeof(T) == typeof(UnityEngine.Object))
            return go as T;
        return go.GetComponent(typeof(T)) as T;
    }

    public static T InstantiateComponent<T>(string path) where T : Component
    {
        // Delegates to UIMng's UI instantiation.
        return UIMng.InstantiateUI<T>(path);
    }

    public static T InstantiateComponent<T>(T original) where T : Component
    {
        if (original == null)
            return null;
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(original.gameObject);
        return go.GetComponent<T>();
    }

    private static GameObject InstantiateGameObject(string path)
    {
        // A failed load is logged with the path and gives null.
        GameObject prefab = SingletonBase<ResourceManager>.Inst.Load(path) as GameObject;
        if (prefab == null)
        {
            UnityEngine.Debug.LogError("Instantiate failed : " + path);
            return null;
        }
        return (GameObject)UnityEngine.Object.Instantiate(prefab);
    }

    public static string GetSceneGameObjectPath(GameObject go)
    {
        if (go == null)
            return string.Empty;
        string path = go.name;
        // Example: an object "Icon" under "Root/Panel" gives "Root/Panel/Icon".
        for (Transform t = go.transform.parent; t != null; t = t.parent)
            path = t.name + "/" + path;
        return path;
    }

    public static void DestroyMaterial(Renderer renderer)
    {
        // Reading materials gives the renderer's own instanced copies, and these are destroyed.
        if (renderer != null)
            DestroyMaterial(renderer.materials);
    }

    public static void DestroyMaterial(Material[] materials)
    {
        if (materials == null)
            return;
        for (int i = 0; i < materials.Length; ++i)
            DestroyMaterial(materials[i]);
    }

    public static void DestroyMaterial(Material material)
    {
        if (material != null)
            UnityEngine.Object.Destroy(material);
    }

    #endregion

    #region Space

    public static Vector3 GetVector3FromDistance(Vector3 center, Vector3 to, float distance)
    {
        Vector3 dir = to - center;
        // A target equal to the centre returns the centre and skips normalizing a zero vector;
        // example: centre 0, target (3,0,4), distance 10 gives (6,0,8).
        return dir.sqrMagnitude > 0.0f ? center + dir.normalized * distance : center;
    }

    // UI-root position (screen centre = 0) of a world point seen by the main camera.
    public static bool WorldToScreenPoint(Vector3 world, ref Vector3 position)
    {
        Camera camera = Camera.main;
        if (camera == null)
            return false;
        Vector3 screen = camera.WorldToScreenPoint(world);
        // Example: on a 1920x1080 screen the point at screen (960,540) gives (0,0); a point behind
        // the camera returns false, though position is still written.
        position = new Vector3(screen.x - Screen.width * 0.5f, screen.y - Screen.height * 0.5f, screen.z);
        return screen.z > 0.0f;
    }

    public static bool IsInCamera(Vector3 world, float margin)
    {
        Camera camera = Camera.main;
        if (camera == null)
            return false;
        Vector3 near = camera.WorldToViewportPoint(world);
        // Points more than margin behind the camera are rejected.
        if (near.z < -margin)
            return false;
        // Past depth 1 the margin shrinks with depth; example: margin 0.2 at depth 4 allows 0.05
        // outside the viewport.
        float m = near.z > 0.0f ? margin / Mathf.Max(near.z, 1.0f) : margin;
        return near.x >= -m && near.x <= 1.0f + m && near.y >= -m && near.y <= 1.0f + m;
    }

    // Drops the object onto the floor below it, if any.
    public static void OnFloorCollision(Transform transform)
    {
        if (transform == null)
            return;
        RaycastHit hit;
        // Casts 100 units down from 10 above the object, so floors from 10 above it to 90 below it
        // are found; with no hit the object stays where it is.
        if (Physics.Raycast(transform.position + Vector3.up * 10.0f, Vector3.down, out hit, 100.0f))
            transform.position = hit.point;
    }

    public static Vector3 RGBtoHSV(Color color)
    {
        float max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
        float min = Mathf.Min(color.r, Mathf.Min(color.g, color.b));
        float d = max - min;
        float h = 0.0f;
        if (d > 0.0f)
        {
            // Hue is measured in sixths around the colour wheel; example: pure red (1,0,0) gives
            // (0,1,1), and pure green gives h = 2/6.
            if (max == color.r) h = (color.g - color.b) / d + (color.g < color.b ? 6.0f : 0.0f);
            else if (max == color.g) h = (color.b - color.r) / d + 2.0f;
            else h = (color.r - color.g) / d + 4.0f;
            h /= 6.0f;
        }
        return new Vector3(h, max > 0.0f ? d / max : 0.0f, max);
    }

    public static Color HSVtoRGB(float h, float s, float v)
    {
        // Repeat wraps any hue into 0..1 before it is scaled to six sectors; example: h 0.5, s 1,
        // v 1 gives sector 3 with f 0, so (0,1,1).
        h = Mathf.Repeat(h, 1.0f) * 6.0f;
        int i = Mathf.FloorToInt(h);
        float f = h - i, p = v * (1 - s), q = v * (1 - s * f), t = v * (1 - s * (1 - f));
        switch (i % 6)
        {
            case 0: return new Color(v, t, p);
            case 1: return new Color(q, v, p);
            case 2: return new Color(p, v, t);
            case 3: return new Color(p, q, v);
            case 4: return new Color(t, p, v);
            default: return new Color(v, p, q);
        }
    }

    #endregion
}
