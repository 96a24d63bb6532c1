/*
 * MonoBehaviour that holds one string identifier, empty by default, on a GameObject.
 */
using UnityEngine;

public class DevlopID : MonoBehaviour
{
    public string _ID_ = string.Empty;
}
