using UnityEngine;

public class csFxAnimatorColor : MonoBehaviour
{
}
