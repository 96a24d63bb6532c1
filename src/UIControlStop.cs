/*
 * Full-screen input block that stays up while anything depends on it. While it is enabled, the
 * static is_control_stop is true. Callers register by class name through CallControlStop, and
 * AddChild can temporarily move GameObjects under ui_widget while remembering their original
 * parent. Closing or disabling is refused while any moved object or registered name remains, so
 * the flag only clears after RevertChildAll or RevertChild has released everything.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using JalbeRix;

public class UIControlStop : UIBase {
    struct ParentData {
        public GameObject parent;
        public string className;
    }

    /// <summary>
    /// Static, so one flag is shared by all instances. It is set on enable and cleared only in
    /// OnDisable once nothing is held.
    /// </summary>
    public static bool is_control_stop = false;

    public UIWidget ui_widget;

    /// <summary>
    /// Maps each moved object to the parent it came from and the class name that moved it.
    /// </summary>
    Dictionary<GameObject, ParentData> dic_child_parent = new Dictionary<GameObject, ParentData>();
    /// <summary>
    /// Set of caller names; CallControlStop never adds a duplicate.
    /// </summary>
    List<string> list_called_class = new List<string>();

    void Awake() {
        m_UIID = UIMng.UIID.CONTROL_STOP;
    }

    protected override void OnEnable() {
        base.OnEnable();
        is_control_stop = true;
    }

    /// <summary>
    /// Stays open instead of hiding while reparented objects or callers remain, so is_control_stop
    /// stays true until everything is reverted.
    /// </summary>
    public override void OnClickClose() {
        if( dic_child_parent.Count != 0 || list_called_class.Count != 0 )
            return;
        base.OnClickClose();
    }

    protected override void OnDisable() { //숨을때 UI 원상복귀
        // Hidden with its parent while objects or callers remain: it stays open itself (the
        // activation below changes nothing), and is_control_stop stays true.
        if( dic_child_parent.Count != 0 || list_called_class.Count != 0 ){
            gameObject.SetActive(true);
            return;
		}

        is_control_stop = false;
        base.OnDisable();
    }

    public void CallControlStop( string className ) {
        // Because duplicates are not stored, one ReturnControlStop releases a name however many
        // times it was called.
        if( !list_called_class.Contains( className ) )
            list_called_class.Add( className );
    }
    public void ReturnControlStop( string className ) {
        if( list_called_class.Contains( className ) )
            list_called_class.Remove( className );
    }
    public void ReturnControlStopAll() {
        list_called_class.Clear();
    }

    public int CalledClassCount() {
        return list_called_class.Count;
    }

    public void AddChild( GameObject go, string className ) {
        if( go == null )
            return;
        UILobby ui_lobby = SingletonBase<UIMng>.Inst.GetUI<UILobby>( UIMng.UIID.LOBBY );
        if( ui_lobby )
            ui_lobby.ShowLobbyUI();
        
        // Re-adding an object first moves it back to its recorded parent. The parent read next is
        // then the real original one, not ui_widget.
        if( dic_child_parent.ContainsKey( go ) ) {
            SetChild( dic_child_parent[go].parent, go );
            dic_child_parent.Remove( go );
        }
        var data = new ParentData();
        data.className = className;
        // go must already have a parent. The object's current parent is what gets restored later.
        data.parent = go.transform.parent.gameObject;
        dic_child_parent.Add( go, data );
        SetChild( ui_widget.gameObject, go );
    }

    private void SetChild( GameObject parent, GameObject child ) {
        if( child != null && parent != null ) {
            // position
            if( child.transform.parent != null ) {
                // The target parent takes the pose of the child's current parent. Its scale is
                // then set so both lossy scales match, leaving the child's placement unchanged.
                // For example, if the old parent's lossy scale is 2 and the target's is 0.5 after
                // the reset to one, its localScale becomes 2 / 0.5 = 4.
                parent.transform.position = child.transform.parent.position;
                parent.transform.rotation = child.transform.parent.rotation;

                // scale
                parent.transform.localScale = Vector3.one;
                parent.transform.localScale = new Vector3(  child.transform.parent.lossyScale.x / parent.transform.lossyScale.x,
                                                                child.transform.parent.lossyScale.y / parent.transform.lossyScale.y,
                                                                child.transform.parent.lossyScale.z / parent.transform.lossyScale.z );
            }
            child.transform.parent = parent.transform;

            // The child takes the parent's layer so the same camera renders it.
            // MarkParentAsChanged lets NGUI widgets under it find their new panel.
            NGUITools.SetLayer( child, parent.layer );
            NGUITools.MarkParentAsChanged( child );
        }
    }

    // 원상복귀
    public void RevertChildAll() {
		// Names are cleared up front, so the per-entry ReturnControlStop calls below find nothing
		// to remove.
		ReturnControlStopAll();
        foreach( var dic in dic_child_parent ) {
            var child = dic.Key;
            var data = dic.Value;
			ReturnControlStop( data.className );
            SetChild( data.parent, child );
        }
        dic_child_parent.Clear();
    }

    public bool RevertChild( string targetClass ) {
		ReturnControlStop( targetClass );
        // Iterates over a copy of the keys because entries are removed inside the loop.
        foreach( var child in dic_child_parent.Keys.ToList() ) {
            ParentData data = dic_child_parent[child];
            if( data.className == targetClass ) {
                SetChild( dic_child_parent[child].parent, child );
                dic_child_parent.Remove( child );
            }
        }
        // True only when no moved objects remain; registered names may still be held.
        return dic_child_parent.Count == 0;
    }
}
