using UnityEngine;

public class NewSubStage : MonoBehaviour
{
}
