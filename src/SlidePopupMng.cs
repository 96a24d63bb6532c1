using UnityEngine;

public class SlidePopupMng : MonoBehaviour
{
}
