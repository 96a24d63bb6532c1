using UnityEngine;

public class DeathEffect : MonoBehaviour
{
}
