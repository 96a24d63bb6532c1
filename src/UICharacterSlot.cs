using UnityEngine;

/// <summary>
/// A character place in the party room; the room screen holds the slots for the prefab.
/// </summary>
public class UICharacterSlot : MonoBehaviour
{
}
