using UnityEngine;

public class UIRank : MonoBehaviour
{
}
