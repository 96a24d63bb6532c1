/*
 * Points an arrow sprite from the current player toward a target Transform that may be outside the
 * camera view. Each LateUpdate asks the camera frustum how far the target lies outside the view.
 * Within UINavigationMng's distance_weight, it places the arrow either on the 2D UI around the
 * local origin or in the world beside the player, optionally following a nav mesh path and the
 * floor slope. The manager calls Set when it hands out a pooled instance. The arrow hands itself
 * back through Collection once its target becomes inactive.
 */
using UnityEngine;
using System;

public class UINavigation : MonoBehaviour
{
    /// <summary>
    /// Held weakly so the arrow does not keep its target alive. Once Unity destroys the target, the
    /// property reads null through Unity's overloaded comparison and the arrow hides.
    /// </summary>
    WeakReference weak_reference_target;

    public Transform target
    {
        get
        {
            return weak_reference_target.Target as Transform;
        }
        set
        {
            weak_reference_target = new WeakReference(value);
        }
    }
    public UISprite     img_arrow;
    /// <summary>
    /// One path object is reused for every query, so LateUpdate does not allocate a new path each
    /// frame.
    /// </summary>
    NavMeshPath         nav_mesh_path = new NavMeshPath();
    bool                use_nav_path;

    public float        min_alpha           = 0.5f;
    public float        max_alpha           = 1.0f;
    public float        radius_weight       = 1.5f;
    /// <summary>
    /// When true, the 3D arrow is tilted to the floor normal and moved onto the floor hit point.
    /// </summary>
    public bool         use_slope_rotation  = true;

    void LateUpdate()
    {
        if (target == null)
        {
            if (img_arrow.gameObject.activeSelf)
            {
                img_arrow.gameObject.SetActive(false);
            }
            return;
        }

        // Any missing manager, camera target or player character skips the frame and leaves the
        // arrow exactly as it was.
        if (target == null || 
            SingletonBase<UINavigationMng>.Get == null ||
            SingletonBase<CameraMng>.Get == null ||
            SingletonBase<CameraMng>.Get.controller == null ||
            SingletonBase<CameraMng>.Get.controller.Target == null ||
            SingletonBase<PlayerControllerMng>.Get == null ||
            SingletonBase<PlayerControllerMng>.Get.cur == null ||
            SingletonBase<PlayerControllerMng>.Get.cur.player == null ||
            SingletonBase<PlayerControllerMng>.Get.cur.player.character == null)
        {
            return;
        }

        if(!target.gameObject.activeInHierarchy)
        {
            // An inactive target hands the arrow back to the manager's pool, which also
            // deactivates it.
            Collection();
            return;
        }

        Player player       = SingletonBase<PlayerControllerMng>.Get.cur.player;
        Vector3 player_post = player.cached_transform.position;
        Vector3 target_post = target.position;

        // A zero magnitude from CalcPointOut hides the arrow below, and so does a magnitude above
        // distance_weight.
        Vector3 position    = SingletonBase<CameraMng>.Inst.frustum.CalcPointOut(target_post);
        float   distance    = position.magnitude;

        // 아직 범위 밖에 있으면 그린다.
        if(distance <= SingletonBase<UINavigationMng>.Get.distance_weight)
        {
            // 캐릭터는 경로 구해서 방향 계산.
            if( use_nav_path &&
                player.character.nav_agent != null && 
                player.character.nav_agent.enabled)
            {
                // A path with two corners or fewer keeps the straight-line aim point. With more
                // corners, the loop takes the first later corner whose frustum offset is nonzero.
                // If no corner has one, distance ends at 0 and the arrow hides.
                player.character.nav_agent.CalculatePath(target_post, nav_mesh_path);

                int nav_points_count = nav_mesh_path.corners.Length;
                if (nav_points_count > 2)
                {
                    // 0번 인덱스는 항상 캐릭터 자신의 위치가 들어가 있기 때문에 1번 인덱스를 사용한다.
                    for (int i = 1; i < nav_points_count; ++i)
                    {
                        target_post = nav_mesh_path.corners[i];

                        position = SingletonBase<CameraMng>.Inst.frustum.CalcPointOut(target_post);
                        distance = position.magnitude;

                        // OutRect된 부분을 찾는다.
                        if(distance > 0.0f)
                            break;
                    }
                }
            }

            // 경로 델타가 구해짐.
            if(distance > 0.0f)
            {
                float distance_weight = SingletonBase<UINavigationMng>.Get.distance_weight;
                // Worked example with distance_weight 30: distance 15 gives len = Lerp(0.01, 2,
                // 0.5) = 1.005 and scale = Lerp(0.25, 1, 0.5) = 0.625. Distance 30 gives len 2 and
                // scale 0.25. The farther the target is outside the view, the longer but smaller
                // the arrow becomes.
                float len   = Mathf.Lerp(0.01f, 2.0f, Mathf.Clamp01(distance / distance_weight));
                float scale = Mathf.Lerp(0.25f, 1.0f, Mathf.InverseLerp(distance_weight, 0.0f, distance));

                if (gameObject.layer == SingletonBase<LayerMaskNumber>.Inst.UI_2D) {
                    Vector3 screen_position = Vector3.zero;
                    Util.WorldToScreenPoint(target_post, ref screen_position);
                    // The arrow sits along the screen-space direction of the target, len ×
                    // distance_weight units from the local origin (about 30 units for len 1.005).
                    // It is rotated so its up axis points that way.
                    Vector2 pos_2d = (screen_position.normalized * len) * distance_weight;
                    float   angle  = MathUtil.GetAngle(Vector2.up, pos_2d.normalized);

                    transform.localRotation = Quaternion.Euler(0.0f, 0.0f, -angle);
                    transform.localPosition = new Vector3(pos_2d.x, pos_2d.y, 0.0f);
                    transform.localScale    = new Vector3(scale, 1, scale);
                }
                else if (gameObject.layer == SingletonBase<LayerMaskNumber>.Inst.UI_3D) {
                    float     player_radius = player.character.radius;

                    Vector3   dst           = (target_post - player_post).normalized;
                    // The arrow is pushed past the character's radius so it starts outside the
                    // body. Only yaw is kept, so it lies flat when no floor is hit.
                    Vector3   set_pos       = player_post + dst * (len + player_radius);
                    Vector3   set_angle     = Quaternion.FromToRotation(Vector3.forward, dst).eulerAngles;
                    set_angle.x             = set_angle.z = 0.0f;
                    Quaternion  set_rotation= Quaternion.Euler(set_angle);

                    // 경사를 반영한 위치와 각도 보정.
                    RaycastHit hit;
                    // The ray starts 10 units above the arrow and reaches 20 units down, so it
                    // finds a floor within 10 units above or below the arrow.
                    if(use_slope_rotation && 
                        Physics.Raycast(
                            set_pos + Vector3.up * 10.0f, 
                            Vector3.down, 
                            out hit, 
                            20.0f, 
                            SingletonBase<LayerMaskNumber>.Inst.physics_Col_Floor))
                    {
                        set_rotation    = Quaternion.FromToRotation(Vector3.up, hit.normal) * set_rotation;
                        set_pos         = hit.point;
                    }

                    transform.rotation  = set_rotation;
                    transform.position  = set_pos;
                    transform.localScale= new Vector3(scale, scale, 1);
                }

                if(!img_arrow.gameObject.activeSelf)
                {
                    img_arrow.gameObject.SetActive(true);
                }

                // Returning here keeps the arrow visible. Every other path through the distance
                // checks falls through to the hide step below.
                return;
            }
        }

        if(img_arrow.gameObject.activeSelf)
        {
            img_arrow.gameObject.SetActive(false);
        }
    }

    public void Set(Transform _target, Color color, bool _use_nav_path)
    {
        target              = _target;
        use_nav_path        = _use_nav_path;
        img_arrow.color     = color;
    }

    void Collection()
    {
        if (SingletonBase<UINavigationMng>.Get)
            SingletonBase<UINavigationMng>.Get.Collection(this);
    }
}
