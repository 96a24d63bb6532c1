/*
 * Makes the loading circle's collider active only while no game is in progress, or when
 * GameDataMng does not exist.
 */
using UnityEngine;

public class UILoadingCircle : MonoBehaviour
{
    public BoxCollider box_collider;

    void OnEnable()
    {
        if (box_collider)
        {
            box_collider.enabled = (SingletonBase<GameDataMng>.Get == null || SingletonBase<GameDataMng>.Get.game_in == false);
        }
    }
}
