using UnityEngine;

public class GuildInfoMng : MonoBehaviour
{
}
