/*
 * Runs the onClick EventDelegate list when a collider that the base rules accept enters while a
 * current player exists. The trigger is broadcast through PlayerSyncMng.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriggerControlledCallFunc : TriggerControlledBase
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnTriggerEnter(Collider other)
    {
        if (IsPossible(other) == false || null == SingletonBase<PlayerControllerMng>.Get ||
           null == SingletonBase<PlayerControllerMng>.Get.cur || null == SingletonBase<PlayerControllerMng>.Get.cur.player)
        {
            return;
        }

        OnTrigger(true);
    }

    protected override void Apply()
    {
        EventDelegate.Execute(onClick);
    }
}
