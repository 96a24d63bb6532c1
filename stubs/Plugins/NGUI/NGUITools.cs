// Stand-in for NGUI: the helper classes NGUITools and NGUIMath, and UICamera's static touch state.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    public static Vector2 screenSize { get { return new Vector2(Screen.width, Screen.height); } }
    public static Vector2 screenSizeReal { get { return new Vector2(Screen.width, Screen.height); } }
    public static Rect safeArea { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }

    // No sound is played here.
    public static AudioSource PlaySound(AudioClip clip, float volume, float pitch) { return null; }

    public static void SetActive(GameObject go, bool state) { SetActive(go, state, true); }
    public static void SetActive(GameObject go, bool state, bool compatibilityMode)
    {
        if (go != null) go.SetActive(state);
    }

    public static void SetActiveSelf(GameObject go, bool state)
    {
        if (go != null && go.activeSelf != state) go.SetActive(state);
    }

    public static void SetLayer(GameObject go, int layer)
    {
        if (go == null) return;
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++) SetLayer(t.GetChild(i).gameObject, layer);
    }

    // Instantiates the prefab under parent at the parent's origin, with scale one and the parent's layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go == null) return null;
        go.name = prefab.name;
        Attach(parent, go, true);
        return go;
    }

    // Moves child under parent at the parent's origin, keeping the child's own scale.
    public static void SetChild(GameObject parent, GameObject child)
    {
        if (child == null) return;
        Attach(parent, child, false);
    }

    static void Attach(GameObject parent, GameObject go, bool layerAndScale)
    {
        Transform t = go.transform;
        Vector3 scale = t.localScale;
        if (parent != null)
        {
            t.parent = parent.transform;
            if (layerAndScale) go.layer = parent.layer;
        }
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = layerAndScale ? Vector3.one : scale;
    }

    public static T AddMissingComponent<T>(GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        return comp != null ? comp : go.AddComponent<T>();
    }

    public static GameObject GetRoot(GameObject go)
    {
        if (go == null) return null;
        Transform t = go.transform;
        while (t.parent != null) t = t.parent;
        return t.gameObject;
    }

    public static Camera FindCameraForLayer(int layer)
    {
        int mask = 1 << layer;
        Camera main = Camera.main;
        if (main != null && (main.cullingMask & mask) != 0) return main;
        foreach (Camera cam in Object.FindObjectsOfType<Camera>())
            if (cam != null && cam.enabled && (cam.cullingMask & mask) != 0) return cam;
        return null;
    }

    public static void MarkParentAsChanged(GameObject go)
    {
        foreach (UIRect r in go.GetComponentsInChildren<UIRect>()) r.ParentHasChanged();
    }

    // Nothing is drawn here; the widgets below go are marked as changed.
    public static void ImmediatelyCreateDrawCalls(GameObject root)
    {
        foreach (UIRect r in root.GetComponentsInChildren<UIRect>(true)) r.Invalidate(false);
    }

    // A GameObject is taken out of its parent at once so that child lists no longer see it.
    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        GameObject go = obj as GameObject;
        if (go != null) go.transform.parent = null;
        Object.Destroy(obj);
    }
}

public static class NGUIMath
{
    public static Bounds CalculateRelativeWidgetBounds(Transform trans, bool considerInactive) { return CalculateRelativeWidgetBounds(trans, trans, considerInactive); }
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content) { return CalculateRelativeWidgetBounds(relativeTo, content, false); }

    // The box around the widgets under content, in relativeTo's space; (0,0,0) with zero size when there are none.
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive)
    {
        if (relativeTo == null || content == null) return new Bounds(Vector3.zero, Vector3.zero);
        bool found = false;
        Bounds b = new Bounds();
        foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>(considerInactive))
        {
            if (!considerInactive && !w.enabled) continue;
            foreach (Vector3 c in w.worldCorners)
            {
                Vector3 p = relativeTo.InverseTransformPoint(c);
                if (!found) { b = new Bounds(p, Vector3.zero); found = true; }
                else b.Encapsulate(p);
            }
        }
        return found ? b : new Bounds(Vector3.zero, Vector3.zero);
    }
}

// Input events are not produced here: the host clicks by sending "OnClick". UICamera keeps the state
// that the scripts read (current camera, touches by id) and reports no press.
public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 delta;
        public GameObject current;
        public GameObject pressed;
    }

    public static Camera currentCamera;
    public static UICamera current;
    public static MouseOrTouch currentTouch;
    public static int currentTouchID = -100;
    static readonly Dictionary<int, MouseOrTouch> s_Touches = new Dictionary<int, MouseOrTouch>();

    public static MouseOrTouch GetTouch(int id)
    {
        MouseOrTouch touch;
        if (!s_Touches.TryGetValue(id, out touch))
        {
            touch = new MouseOrTouch();
            s_Touches[id] = touch;
        }
        return touch;
    }

    public static void RemoveTouchAll()
    {
        s_Touches.Clear();
        currentTouch = null;
        currentTouchID = -100;
    }

    public static bool IsPressed(GameObject go)
    {
        foreach (MouseOrTouch t in s_Touches.Values)
            if (t.pressed != null && t.pressed == go) return true;
        return false;
    }

    protected virtual void Awake()
    {
        if (currentCamera == null) currentCamera = GetComponent<Camera>();
        if (current == null) current = this;
    }

    protected virtual void OnDestroy()
    {
        if (current == this) current = null;
        if (currentCamera != null && currentCamera == GetComponent<Camera>()) currentCamera = null;
    }
}
