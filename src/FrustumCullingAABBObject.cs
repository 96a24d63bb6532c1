/*
 * Hides or shows this object's direct children as a group. Each LateUpdate it checks whether a box
 * at the object's position plus local_pos, with extent size, passes Frustum.IsBoundIn. Start
 * caches the children after waiting one frame and forces them visible, and OnDisable turns them
 * back on. SetVisible touches the children only when the state changes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class FrustumCullingAABBObject : MonoBehaviour 
{
    public Vector3 local_pos;
    public Vector3 size;
    bool isVisible = false;


    private List<GameObject> cachedChild = new List<GameObject>();
    IEnumerator Start()
    {
        yield return null;
        for (int count = transform.childCount, i = 0; i < count; ++i)
        {
            Transform child = transform.GetChild(i);
            if (child == null) continue;

            cachedChild.Add(child.gameObject);
        }

        // Resets isVisible so this call activates the children.
        isVisible = false;
        // During the yielded frame, LateUpdate may already have set isVisible to true while the
        // cache was still empty.
        SetVisible(true);
    }

	void LateUpdate () {

        Frustum frustum = SingletonBase<CameraMng>.Inst.frustum;
        if (frustum == null) return;

        Vector3 pos = Vector3.zero;
        pos = transform.position + local_pos;
        bool isIn = frustum.IsBoundIn(pos, size);

        SetVisible(isIn);
	}

    void OnDisable()
    {
        SetVisible(true);
    }

    void SetVisible(bool visible)
    {
        if (isVisible == visible) return;

        isVisible = visible;

        for (int i = 0; i < cachedChild.Count; ++i)
        {
            var child = cachedChild[i];
            
            if (child != null)
                child.SetActive(isVisible);
        }
    }
}
