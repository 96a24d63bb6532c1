using UnityEngine;

public class UIStageRankInfo : MonoBehaviour
{
}
