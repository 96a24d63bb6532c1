using UnityEngine;

public class EventMissileScriptApply : MonoBehaviour
{
}
