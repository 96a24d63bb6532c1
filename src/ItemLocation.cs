/*
 * Declares an empty class with no members or behaviour.
 */
using UnityEngine;

public class ItemLocation {
}
