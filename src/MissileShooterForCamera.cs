/*
 * Draws a red Scene-view gizmo along the object's forward axis, MissileLimit units long; Update
 * does nothing.
 */
using UnityEngine;

public class MissileShooterForCamera : MonoBehaviour {

    public GameObject target = null;
    public float MissileSpeed = 1f;
    public float MissileLimit = 100f;

    // Update is called once per frame
    void Update () {
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.position, transform.position + transform.forward*MissileLimit);
    }
}
