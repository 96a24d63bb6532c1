using UnityEngine;

public class SupportPlayerController : MonoBehaviour
{
}
