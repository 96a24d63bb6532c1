using UnityEngine;

public class csFxAnimator<T> : MonoBehaviour
{
}
