using UnityEngine;

public class CharacterMng : MonoBehaviour
{
}
