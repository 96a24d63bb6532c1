/*
 * Stores an array of Vector3 positions as a public field on a Unity component.
 */
using UnityEngine;
using UnityEngine.UI;


public class PolyLine : MonoBehaviour
{
    public Vector3[] positions;
}
