// Stand-in for the SDKs' native side: the local account that the sign-in stand-ins sign in, and the next-frame callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class StandInAccount
{
    public static string Id { get { return Setting("UNITY_STANDIN_ACCOUNT_ID", "local-player"); } }
    public static string Name { get { return Setting("UNITY_STANDIN_ACCOUNT_NAME", "Player"); } }
    public static string Token { get { return "standin-token-" + Id; } }

    public static string Setting(string name, string fallback)
    {
        string value = Environment.GetEnvironmentVariable(name);
        return string.IsNullOrEmpty(value) ? fallback : value;
    }
}

// SDK answers arrive on a later frame, as they do from the native side.
internal class StandInCallbacks : MonoBehaviour
{
    static readonly Queue<Action> s_Pending = new Queue<Action>();
    static StandInCallbacks s_Runner;

    public static void Post(Action action)
    {
        if (action == null) return;
        s_Pending.Enqueue(action);
        if (s_Runner == null)
        {
            GameObject go = new GameObject("StandInCallbacks");
            DontDestroyOnLoad(go);
            s_Runner = go.AddComponent<StandInCallbacks>();
        }
    }

    void Update()
    {
        for (int n = s_Pending.Count; n > 0 && s_Pending.Count > 0; n--)
            s_Pending.Dequeue()();
    }
}
