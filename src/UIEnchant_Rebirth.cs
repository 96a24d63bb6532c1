using UnityEngine;

public class UIEnchant_Rebirth : MonoBehaviour
{
}
