using UnityEngine;

public class UIGuildWarStart_Guildvs : MonoBehaviour
{
}
