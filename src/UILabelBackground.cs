using UnityEngine;

public class UILabelBackground : MonoBehaviour
{
}
