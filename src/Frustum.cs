/*
 * Keeps a camera's position, basis and projection factors and answers view-volume queries against
 * them. Each frame, Update rebuilds this state through Build from the CameraMng controller's
 * Target_Camera when that controller is active and enabled, otherwise from CameraMng's main
 * camera. Every query except IsAABBIn reads the last built state. They project the offset from the
 * eye onto the forward, right and up vectors and compare it with near, far and side limits that
 * grow linearly with depth. Awake and Start register the component as CameraMng's frustum, and
 * OnDestroy clears that slot only if it still points here.
 */
using UnityEngine;

// Frustum
public class Frustum : MonoBehaviour
{
    Vector3 EyePos;         // 시점
    Vector3 ForwardVector;
    Vector3 RightVector;
    Vector3 UpVector;
    float Aspect;        // 가로세로 비
    float Near;              // 니어클립 평면의 투시 거리
    float Far;               // 파클립 평면의 투시 거리
    float FOV;               // 수직 시야각
    /// <summary>
    /// uFactor and rFactor are the half-height and half-width of the view per unit of forward
    /// distance.
    /// </summary>
    float uFactor;
    float rFactor;
    /// <summary>
    /// Flags combined by IsSphereIn and IsPointOut. A result of 0 means inside on every axis, and
    /// several bits can be set at once.
    /// </summary>
    public enum OUT_TYPE
    {
        UP = (1 << 0x00),
        DOWN = (1 << 0x01),
        LEFT = (1 << 0x02),
        RIGHT = (1 << 0x03),
        FORWARD = (1 << 0x04),
        BACK = (1 << 0x05)
    }

    void Awake() { SingletonBase<CameraMng>.Inst.frustum = this; }
    void Start() { SingletonBase<CameraMng>.Inst.frustum = this; }
    void OnDestroy()
    {
        if( SingletonBase<CameraMng>.Get && SingletonBase<CameraMng>.Get.frustum == this ) { SingletonBase<CameraMng>.Get.frustum = null; }
    }

    // Update is called once per frame
    void Update()
    {
        Camera camera = null;
        if (SingletonBase<CameraMng>.Inst.controller && SingletonBase<CameraMng>.Inst.controller.isActiveAndEnabled)
        {
            camera = SingletonBase<CameraMng>.Inst.controller.Target_Camera;
        }
        else
        {
            camera = SingletonBase<CameraMng>.Inst.main;
        }
        // With no camera the previous state is kept, so queries keep answering against the last
        // built frustum.
        if (camera == null)
        {
            return;
        }

        Build(
            camera.transform.position
            , camera.transform.forward
            , camera.transform.right
            , camera.transform.up
            , camera.aspect
            , camera.nearClipPlane
            , camera.farClipPlane
            , camera.fieldOfView
            );
    }

    // 절두체에 대한 정보를 만든다.
    public void Build(
        Vector3 _eye,                // 시점
        Vector3 _forward,
        Vector3 _right,
        Vector3 _up,
        float _aspect,         // 가로세로 비
        float _near,                // 니어클립 평면의 투시 거리
        float _far,            // 파클립 평면의 투시 거리
        float _fov                  // 수직 시야각
        )
    {
        EyePos = _eye;
        ForwardVector = _forward;
        RightVector = _right;
        UpVector = _up;

        // Example: fov 60 and aspect 16:9 give uFactor = tan 30° ≈ 0.577 and rFactor ≈ 1.026.
        Aspect = _aspect;
        Near = _near;
        Far = _far;
        FOV = _fov;
        // y/z
        uFactor = Mathf.Tan(FOV * Mathf.Deg2Rad / 2.0f);
        // x/z
        rFactor = uFactor * Aspect;
    }

    /// <summary>
    /// Returns the half-width of the view at that forward distance, not the full width; GetHeight
    /// likewise returns the half-height. With rFactor 1.026, a distance of 10 gives about 10.26.
    /// </summary>
    public float GetWidth(float forward_distance)
    {
        return rFactor * forward_distance;
    }
    public float GetHeight(float forward_distance)
    {
        return uFactor * forward_distance;
    }

    // 어떠한 박스가 절두체에 포함되어 있는가?
    // #CheckPoint - 원리는 8개의 정점 중 하나만 포함되면 true
    public bool IsBoundIn(Vector3 center, Vector3 _Size)
    {
        // The size is a full extent along world axes; half of it is offset each way from center to
        // form the eight corners.
        Vector3 half = Vector3.zero;
        half = _Size * 0.5f;
        if (IsPointIn(new Vector3(center.x - half.x, center.y - half.y, center.z - half.z)))
        {
            return true;
        }
        if (IsPointIn(new Vector3(center.x + half.x, center.y - half.y, center.z - half.z)))
        {
            return true;
        }
        if (IsPointIn(new Vector3(center.x - half.x, center.y + half.y, center.z - half.z)))
        {
            return true;
        }
        if (IsPointIn(new Vector3(center.x - half.x, center.y - half.y, center.z + half.z)))
        {
            return true;
        }
        if (IsPointIn(new Vector3(center.x + half.x, center.y + half.y, center.z - half.z)))
        {
            return true;
        }
        if (IsPointIn(new Vector3(center.x - half.x, center.y + half.y, center.z + half.z)))
        {
            return true;
        }
        if (IsPointIn(new Vector3(center.x + half.x, center.y - half.y, center.z + half.z)))
        {
            return true;
        }
        if (IsPointIn(new Vector3(center.x + half.x, center.y + half.y, center.z + half.z)))
        {
            return true;
        }
        return false;
    }

    //#CheckPoint - 3차원 공간상의 한 점이 시야에 포함되어 있는지
    public bool IsPointIn(Vector3 Point)
    {
        Vector3 delta = Point - EyePos;

        // The point is in only if its depth lies between Near and Far and its right and up offsets
        // stay within ±rFactor and ±uFactor times that depth. This relies on the stored forward,
        // right and up vectors being unit length and perpendicular. Example: depth 10 with rFactor
        // 1.026 allows right offsets up to about ±10.26.
        float fZ = Vector3.Dot(delta, ForwardVector);
        if (fZ < Near || Far < fZ)
        {
            return false;
        }

        float fX = Vector3.Dot(delta, RightVector);
        float fLimitX = rFactor * fZ;
        if (fX < -fLimitX || fLimitX < fX)
        {
            return false;
        }

        float fY = Vector3.Dot(delta, UpVector);
        float fLimitY = uFactor * fZ;
        if (fY < -fLimitY || fLimitY < fY)
        {
            return false;
        }
        return true;
    }

    // Point의 Frustum에 대한 외곽 위치를 계산해준다.
    public Vector3 CalcPointOut(Vector3 Point)
    {
        // Each component holds how far the point lies outside that axis's bound, as a positive
        // amount with no sign for which side, and is zero when within. Here x is camera-right, y
        // is camera-up and z is forward distance, not world axes.
        Vector3 Result = Vector3.zero;

        Vector3 delta = Point - EyePos;

        float fDistZ = Vector3.Dot(delta, ForwardVector);
        if (fDistZ < Near)
        {
            Result.z = Result.z + (Near - fDistZ);
        }
        else if (Far < fDistZ)
        {
            Result.z = Result.z + (fDistZ - Far);
        }

        float fDistX = Vector3.Dot(delta, RightVector);
        float fLimitX = rFactor * fDistZ;
        if (fDistX < -fLimitX)
        {
            Result.x = Result.x + (-fLimitX - fDistX);
        }
        else if (fLimitX < fDistX)
        {
            Result.x = Result.x + (fDistX - fLimitX);
        }

        float fDistY = Vector3.Dot(delta, UpVector);
        float fLimitY = uFactor * fDistZ;
        if (fDistY < -fLimitY)
        {
            Result.y = Result.y + (-fLimitY - fDistY);
        }
        else if (fLimitY < fDistY)
        {
            Result.y = Result.y + (fDistY - fLimitY);
        }
        return Result;
    }

    // 구(sphere)가 시야에 포함되는지
    public uint IsSphereIn(Vector3 Center, float Radius)
    {
        Vector3 delta = Center - EyePos;

        uint Result = 0;

        float fDistZ = Vector3.Dot(delta, ForwardVector);
        // BACK is set only when the whole sphere lies before Near, and FORWARD only when it lies
        // wholly past Far.
        if (fDistZ + Radius < Near)
        {
            Result |= (uint)OUT_TYPE.BACK;
        }
        else if (Far < fDistZ - Radius)
        {
            Result |= (uint)OUT_TYPE.FORWARD;
        }

        // For the side tests, the depth is moved half a radius forward and capped at Far, and the
        // side limits are widened by the full radius. A sphere is flagged LEFT, RIGHT, UP or DOWN
        // only when its center is more than Radius beyond that side's limit at the adjusted depth.
        fDistZ = Mathf.Min(fDistZ + Radius * 0.5f, Far);

        float fDistX = Vector3.Dot(delta, RightVector);
        float fLimitX = rFactor * fDistZ + Radius;
        if (fDistX < -fLimitX)
        {
            Result |= (uint)OUT_TYPE.LEFT;
        }
        else if (fLimitX < fDistX)
        {
            Result |= (uint)OUT_TYPE.RIGHT;
        }

        float fDistY = Vector3.Dot(delta, UpVector);
        float fLimitY = uFactor * fDistZ + Radius;
        if (fDistY < -fLimitY)
        {
            Result |= (uint)OUT_TYPE.DOWN;
        }
        else if (fLimitY < fDistY)
        {
            Result |= (uint)OUT_TYPE.UP;
        }

        return Result;
    }

    public uint IsPointOut(Vector3 Point)
    {
        Vector3 delta = Point - EyePos;

        uint Result = 0;

        // Same tests as IsPointIn, but every failing side sets its bit instead of returning early,
        // so the caller learns the direction of each miss.
        float fDistZ = Vector3.Dot(delta, ForwardVector);
        if (fDistZ < Near)
        {
            Result |= (uint)OUT_TYPE.BACK;
        }
        else if (Far < fDistZ)
        {
            Result |= (uint)OUT_TYPE.FORWARD;
        }

        float fDistX = Vector3.Dot(delta, RightVector);
        float fLimitX = rFactor * fDistZ;
        if (fDistX < -fLimitX)
        {
            Result |= (uint)OUT_TYPE.LEFT;
        }
        else if (fLimitX < fDistX)
        {
            Result |= (uint)OUT_TYPE.RIGHT;
        }

        float fDistY = Vector3.Dot(delta, UpVector);
        float fLimitY = uFactor * fDistZ;
        if (fDistY < -fLimitY)
        {
            Result |= (uint)OUT_TYPE.DOWN;
        }
        else if (fLimitY < fDistY)
        {
            Result |= (uint)OUT_TYPE.UP;
        }
        return Result;
    }

    /// <summary>
    /// Returns true and leaves Point untouched when it is already inside. Otherwise it rebuilds
    /// Point from the eye, clamping forward distance to Near or Far and the right and up offsets to
    /// the limits at that clamped depth, then returns false. Example: with Near below 2 and rFactor
    /// 1, a point 5 units right at depth 2 moves to 2 units right.
    /// </summary>
    public bool FrustumInPoint(ref Vector3 Point)
    {
        uint NowOut = IsPointOut(Point);
        if (NowOut == 0)
        {
            return true;
        }
        Vector3 delta = Point - EyePos;
        Point = EyePos;
        float fDistZ = Vector3.Dot(delta, ForwardVector);
        if ((NowOut & (uint)OUT_TYPE.BACK) == (uint)OUT_TYPE.BACK)
        {
            Point = Point + ForwardVector * Near;
            fDistZ = Near;
        }
        else if ((NowOut & (uint)OUT_TYPE.FORWARD) == (uint)OUT_TYPE.FORWARD)
        {
            Point = Point + ForwardVector * Far;
            fDistZ = Far;
        }
        else
        {
            Point = Point + ForwardVector * fDistZ;
        }

        float fDistX = Vector3.Dot(delta, RightVector);
        // The limits use the clamped depth, so a point beyond Far is pulled to the side limits of
        // the far plane.
        float fLimitX = rFactor * fDistZ;
        if ((NowOut & (uint)OUT_TYPE.LEFT) == (uint)OUT_TYPE.LEFT)
        {
            Point = Point - RightVector * fLimitX;
        }
        else if ((NowOut & (uint)OUT_TYPE.RIGHT) == (uint)OUT_TYPE.RIGHT)
        {
            Point = Point + RightVector * fLimitX;
        }
        else
        {
            Point = Point + RightVector * fDistX;
        }

        float fDistY = Vector3.Dot(delta, UpVector);
        float fLimitY = uFactor * fDistZ;
        if ((NowOut & (uint)OUT_TYPE.DOWN) == (uint)OUT_TYPE.DOWN)
        {
            Point = Point - UpVector * fLimitY;
        }
        else if ((NowOut & (uint)OUT_TYPE.UP) == (uint)OUT_TYPE.UP)
        {
            Point = Point + UpVector * fLimitY;
        }
        else
        {
            Point = Point + UpVector * fDistY;
        }

        return false;
    }

    /// <summary>
    /// Unlike the other queries, this ignores the built state and tests against CameraMng's main
    /// camera planes through GeometryUtility.
    /// </summary>
    public bool IsAABBIn(Vector3 center, Vector3 size)
    {
        Plane[] cameraPlanes = GeometryUtility.CalculateFrustumPlanes(SingletonBase<CameraMng>.Inst.main);
        return GeometryUtility.TestPlanesAABB(cameraPlanes, new Bounds(center, size));
    }

    // 테스트용
    void OnDrawGizmos()
    {
        // 시야 최대각의 중심 위치
        Vector3 CenterPoint = EyePos + ForwardVector * Far;
        // fDistZ equals Far here, so the drawn limits are the half-extents of the far plane.
        Vector3 delta = CenterPoint - EyePos;
        float fDistZ = Vector3.Dot(delta, ForwardVector);

        float fLimitX = rFactor * fDistZ;
        float fLimitY = uFactor * fDistZ;

        Vector3 RightPoint = CenterPoint + RightVector * fLimitX;
        Vector3 LeftPoint = CenterPoint + -RightVector * fLimitX;
        Vector3 UpPoint = CenterPoint + UpVector * fLimitY;
        Vector3 DownPoint = CenterPoint + -UpVector * fLimitY;
        // 방향이 중요함 -.
        Vector3 DirPoint0 = CenterPoint + (-RightVector * fLimitX + UpVector * fLimitY);
        Vector3 DirPoint1 = CenterPoint + (RightVector * fLimitX + UpVector * fLimitY);
        Vector3 DirPoint2 = CenterPoint + (-RightVector * fLimitX + -UpVector * fLimitY);
        Vector3 DirPoint3 = CenterPoint + (RightVector * fLimitX + -UpVector * fLimitY);

        // Draws eight lines from the eye to the far plane's edge midpoints and corners, then the
        // far plane's outline, all from whatever state Build last stored.
        Gizmos.color = Color.white;
        Gizmos.DrawLine( EyePos, RightPoint );
        Gizmos.DrawLine( EyePos, LeftPoint );
        Gizmos.DrawLine( EyePos, UpPoint );
        Gizmos.DrawLine( EyePos, DownPoint );

        Gizmos.DrawLine( EyePos, DirPoint0 );
        Gizmos.DrawLine( EyePos, DirPoint1 );
        Gizmos.DrawLine( EyePos, DirPoint2 );
        Gizmos.DrawLine( EyePos, DirPoint3 );

        Gizmos.DrawLine( DirPoint0, DirPoint1 );
        Gizmos.DrawLine( DirPoint1, DirPoint3 );
        Gizmos.DrawLine( DirPoint3, DirPoint2 );
        Gizmos.DrawLine( DirPoint2, DirPoint0 );
    }
}
