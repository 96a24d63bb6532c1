/*
 * Moves a camera toward a point held fixed in the target's local space and turns it toward a
 * look-at point also held relative to the target. Both offsets are computed once, either in Start
 * or in the first Update after a target appears. They come from the camera's current placement or
 * from distance and height.
 */
using UnityEngine;
[AddComponentMenu("CustomFx/UTIL/FOLLOW CAMERA")]
public class csFxCamera : MonoBehaviour 
{
    public bool     UseCurrentTransform;

    private Transform      _transform;
    private Transform      _transformTarget;

    private Vector3        _offset_position;
    private Vector3        _offset_cameraLookAt;

    public Transform target;

    public float distance = 3.0f;
    public float height = 3.0f;
    public float damping = 5.0f;
    public bool UseSmoothRotation = true;
    public float rotationDamping = 10.0f;
    void Awake()
    {
        _transform = transform;
        // A target assigned after Awake is cached by the first Update that finds it.
        if (target != null) 
        {
            _transformTarget = target.transform;
        }
    }

    void Start() 
    {
        if (_transformTarget == null)
            return;

        INIT_SET_OFFSET_POSITION();
        INI_SET_LOOKAT_TARGET();
    }

    void Update () 
    {
        // Early out if we don't have a target
        if (!target)
            return;

        if (_transformTarget == null)
        {
            _transformTarget = target.transform;
            INIT_SET_OFFSET_POSITION();
            INI_SET_LOOKAT_TARGET();
        }

        Vector3 wantedPosition = _transformTarget.TransformPoint(_offset_position);

        // The Lerp factor is deltaTime * damping: at 60 fps with damping 5, about 8% of the
        // remaining gap closes per frame, and a factor above 1 snaps straight to the goal.
        _transform.position = Vector3.Lerp (_transform.position, wantedPosition, Time.deltaTime * damping);
        
        // Always look at the target
        if (UseSmoothRotation)
        {
            // The stored look-at offset is rotated by the target's rotation, so the aim point
            // turns with the target.
            Quaternion rotation = Quaternion.LookRotation(_transformTarget.position + GetTRS(_transformTarget).MultiplyVector(_offset_cameraLookAt) - _transform.position, target.up);
            transform.rotation = Quaternion.Slerp(_transform.rotation, rotation, Time.deltaTime * rotationDamping);	    
        }
        else
        {
            transform.LookAt(_transformTarget, _transformTarget.up);
        }
    }
    
    #region COMMENT
    private void ALIGN_WITH_SCENEVIEW()
    {
    }
    #endregion COMMENT

    #region UTIL
    private void INIT_SET_OFFSET_POSITION() 
    {
        if (UseCurrentTransform)
        {
            // Keeps the camera's starting position relative to the target as the follow offset.
            _offset_position = _transformTarget.InverseTransformPoint(_transform.position);
        }
        else
        {
            // Otherwise the camera sits height above and distance behind the target along its
            // local negative z.
            _offset_position = new Vector3(0, height, -distance);
        }
    }
    private void INI_SET_LOOKAT_TARGET()
    {
        // A ray through the screen centre is cast onto the plane through the target whose normal
        // is target.right. The hit is stored in the target's local space, so the camera keeps
        // aiming at what it centred at start. A ray parallel to the plane falls back to the
        // target's origin. Needs a Camera component on this object.
        Plane playerPlane = new Plane(_transformTarget.right, _transformTarget.position);
        Ray ray = camera.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0));
        float hitdist = 0.0f;
        if (playerPlane.Raycast(ray, out hitdist))
        {
            _offset_cameraLookAt = _transformTarget.InverseTransformPoint(ray.origin + ray.direction * hitdist);
        }
        else 
        {
            _offset_cameraLookAt = Vector3.zero;
        }            
    }
    private Matrix4x4 GetTRS(Transform target) 
    {
        return Matrix4x4.TRS(target.position,target.rotation,Vector3.one); 
    }
    #endregion UTIL
}
