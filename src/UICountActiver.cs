/*
 * Turns on the first count objects in a list and turns the rest off, and can also toggle one index
 * or tint every widget. After either change, a UITable on the same object is asked to reposition
 * when reposition is set. Runs in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UICountActiver : MonoBehaviour {
    public GameObject[] list_gameObject;
    public int count;
    public bool reposition;

    UITable ui_table;

    /// <summary>
    /// Write-only setter that tints every listed object carrying a UIWidget and skips the others.
    /// </summary>
    public Color color {
        set {
            for( int i = 0; i < list_gameObject.Length; ++i ) {
                if( list_gameObject[i] ) {
                    var w = list_gameObject[i].GetComponent<UIWidget>();
                    if( w ) {
                        w.color = value;
                    }
                }
            }
        }
    }

    public void Awake() {
        if( ui_table == null ) {
            ui_table = GetComponent<UITable>();
        }
    }

    public void Set( uint _count ) {
        // Values above int.MaxValue wrap to negative and hide every object.
        Set( ( int )_count );
    }

    public void Set( int _count ) {
        count = _count;

        Execute();
    }

    public void Set( int index, bool active ) {
        // An out-of-range index is ignored, but the table is still asked to reposition.
        if( !Util.IsOutOfIndex( list_gameObject.Length, index ) && list_gameObject[index] ) {
            list_gameObject[index].SetActive( active );
        }
        if( ui_table && reposition ) {
            ui_table.repositionNow = true;
        }
    }

    [ContextMenu( "Execute" )]
    public void Execute() {
        for( int i = 0; i < list_gameObject.Length; ++i ) {
            if( list_gameObject[i] ) {
                // With count 2 and four objects, 0 and 1 are on and 2 and 3 are off. A count of
                // zero or less hides them all.
                list_gameObject[i].SetActive( count > i );
            }
        }
        if( ui_table && reposition ) {
            ui_table.repositionNow = true;
        }
    }
}
