/*
 * Drives a decaying sine-wave camera offset. Setting bShake makes LateUpdate call Execute, which
 * clears the flag and starts the Shake coroutine. Each frame the coroutine writes a displacement
 * along startingShakeDirection into the CameraMng controller's m_vShake. It cuts power by
 * decreasePercentage on a timer and counts down shakeCount full sine cycles, then zeroes the
 * offset. Awake and Start register the component as CameraMng's shake when CameraMng exists, and
 * OnDestroy clears that slot only if it still points here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CameraShake : MonoBehaviour
{

    public float shakeSpeed = 10f;

    public int shakeCount = 0;

    public float startingPower = 0f;

    public float decreasePercentage = 0.3f;

    public Vector3 startingShakeDirection = Vector3.zero;

    public Vector3 startingShakePosition = Vector3.zero;

    public Vector3 shakeDistance = Vector3.zero;

    public bool bShake = false;


    // Doing things that have to run before OnEnable  (but after Awake - transform is valid in Awake)
    void Awake() 
    {
        enabled = true;             // On by default

        if( SingletonBase<CameraMng>.Inst ) { SingletonBase<CameraMng>.Inst.shake = this; }
    }
    //---------------------------------------------------------------------------------------
    // Use this for initialization
    void Start()
    {
        if( SingletonBase<CameraMng>.Inst ) { SingletonBase<CameraMng>.Inst.shake = this; }
    }
    void OnDestroy()
    {
        if( SingletonBase<CameraMng>.Get && SingletonBase<CameraMng>.Get.shake == this ) { SingletonBase<CameraMng>.Get.shake = null; }
    }

    IEnumerator Shake()
    {
        if( SingletonBase<CameraMng>.Get == null ) yield break;
        if( SingletonBase<CameraMng>.Get.controller == null ) yield break;

        // max_distance scales with startingPower in the damping below. With startingPower 1, a
        // controller 50 units from startingShakePosition gives (1 - 50/100)^2 = 0.25, and at 100
        // units or more the shake fades to zero.
        float max_distance = 100.0f;
        float decreaseTime = Time.time;
        float startTime = Time.time;
        
        float power = startingPower;
        int shake = shakeCount;
        // With zero or negative power, or a shakeCount of zero, the loop is skipped and the offset
        // is reset at once.
        if (power > 0.0f)
        {
            while (shake > 0)
            {
                if( SingletonBase<CameraMng>.Get == null ) yield break;
                if( SingletonBase<CameraMng>.Get.controller == null ) yield break;

                float timer = (Time.time - startTime) * shakeSpeed;
                float decrease_timer = (Time.time - decreaseTime) * shakeSpeed;
                float distance = Vector3.Distance(SingletonBase<CameraMng>.Get.controller.m_vAtPos, startingShakePosition);
                float damping = Mathf.Pow(1.0f - Mathf.Clamp01(distance / (max_distance * startingPower)), 2);
                shakeDistance = ( Mathf.Sin(timer) * startingShakeDirection.normalized * power * damping );

                SingletonBase<CameraMng>.Get.controller.m_vShake = shakeDistance;

                // Both timers advance at shakeSpeed radians per second. With shakeSpeed 10, power
                // drops about every pi/10 ≈ 0.31 s and a cycle ends about every 2pi/10 ≈ 0.63 s,
                // so each shake sees roughly two power cuts.
                if(decrease_timer > Mathf.PI )
                {
                    decreaseTime = Time.time;
                    power *= decreasePercentage;
                }
                
                if(timer > Mathf.PI * 2)
                {
                    startTime = Time.time;
                    --shake;
                }



                yield return null;
            }
        }

        shakeDistance = Vector3.zero;
        if( SingletonBase<CameraMng>.Get != null && SingletonBase<CameraMng>.Get.controller != null )
            SingletonBase<CameraMng>.Get.controller.m_vShake = shakeDistance;
    }

    void LateUpdate() 
    {
        if (bShake)
        {
            this.Execute();
        }
    }

    [ContextMenu("Execute")]
    void Execute()
    {
        bShake = false;
        StartCoroutine( Shake() );
    }


 
}
