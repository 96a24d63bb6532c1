using UnityEngine;

public class CreateTransforms : MonoBehaviour
{
}
