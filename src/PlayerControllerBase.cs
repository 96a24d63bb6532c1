using UnityEngine;

public class PlayerControllerBase : MonoBehaviour
{
}
