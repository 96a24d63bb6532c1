using UnityEngine;

public class UIEnchant_CostumeStep : MonoBehaviour
{
}
