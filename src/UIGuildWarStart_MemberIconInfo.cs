using UnityEngine;

public class UIGuildWarStart_MemberIconInfo : MonoBehaviour
{
}
