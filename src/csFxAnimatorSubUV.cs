using UnityEngine;

public class csFxAnimatorSubUV : MonoBehaviour
{
}
