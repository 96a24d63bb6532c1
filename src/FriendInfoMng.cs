using UnityEngine;

public class FriendInfoMng : MonoBehaviour
{
}
