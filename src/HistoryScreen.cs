/*
 * Serializable holder of a prefab name and a float time, with an empty constructor.
 */
using UnityEngine;

[System.Serializable]
public class HistoryScreen
{
    public string prefabName;
    public float dialyTime;

    public HistoryScreen()
    {

    }
}
