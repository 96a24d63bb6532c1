using UnityEngine;

public class UIQuestInfo : MonoBehaviour
{
}
