using UnityEngine;

// A character place in the party room; the room screen holds the slots for the prefab.
public class UICharacterSlot : MonoBehaviour
{
}
