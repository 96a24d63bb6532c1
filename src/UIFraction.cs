using UnityEngine;

public class UIFraction : MonoBehaviour
{
}
