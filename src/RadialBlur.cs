using UnityEngine;

public class RadialBlur : MonoBehaviour
{
}
