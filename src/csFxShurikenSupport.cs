/*
 * On Start and on each enable, sets the particle start rotation, in radians, from a local angle
 * plus the object's world yaw.
 */
using UnityEngine;

public class csFxShurikenSupport : MonoBehaviour 
{
    public bool useLocalStartRotation;
    public float localStartRotation;

    private void Start()
    {
        Execute();
    }
    private void OnEnable()
    {
        Execute();
    }
    
    private void Execute()
    {
        if (particleSystem && useLocalStartRotation)
        {
            particleSystem.startRotation = 0.0174532924f * (localStartRotation + transform.rotation.eulerAngles.y);  //  2π/360
        }
    }
}
