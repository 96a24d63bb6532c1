using UnityEngine;

public class csFxSettingColor : MonoBehaviour
{
}
