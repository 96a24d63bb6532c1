using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Behaviours passed to AICollection queue up here in arrival order.
/// </summary>
public class AIMng : SingletonBase<AIMng>
{
    Queue<AIBase> AI_Collected = new Queue<AIBase>();

    // Use this for initialization
    void Start()
    {
        return;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void AICollection(AIBase ai)
    {
        AI_Collected.Enqueue(ai);
    }
}
