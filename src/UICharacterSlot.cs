using UnityEngine;

public class UICharacterSlot : MonoBehaviour
{
}
