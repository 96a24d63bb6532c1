using UnityEngine;

public class csFxSettingSubUV : MonoBehaviour
{
}
