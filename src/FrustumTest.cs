/*
 * Debug helper that, each frame, builds the assigned Frustum from CameraMng's main camera and
 * stores IsSphereIn's result for Target in bIn for viewing in the inspector.
 */
using UnityEngine;

public class FrustumTest : MonoBehaviour
{

    public Frustum frustum;
    public SphereCollider Target;
    public Frustum.OUT_TYPE bIn;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

        var camera = SingletonBase<CameraMng>.Inst.main;
        if (Target == null || frustum == null || camera == null)
        {
            return;
        }
        frustum.Build(
            camera.transform.position
            , camera.transform.forward
            , camera.transform.right
            , camera.transform.up
            , camera.aspect
            , camera.nearClipPlane
            , camera.farClipPlane
            , camera.fieldOfView
            );

        // The radius is scaled by the x scale only. Combined flags such as LEFT | UP have no
        // single enum name.
        bIn = (Frustum.OUT_TYPE)frustum.IsSphereIn(Target.transform.position, Target.radius * Target.transform.localScale.x);
    }
}
