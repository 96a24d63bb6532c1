using UnityEngine;

public class UICharacterRotater : MonoBehaviour
{
}
