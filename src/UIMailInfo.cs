using UnityEngine;

public class UIMailInfo : MonoBehaviour
{
}
