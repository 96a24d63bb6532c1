using UnityEngine;

public class csFxAnimatorTransform : MonoBehaviour
{
}
