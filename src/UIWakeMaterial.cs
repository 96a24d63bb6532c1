using UnityEngine;

public class UIWakeMaterial : MonoBehaviour
{
}
