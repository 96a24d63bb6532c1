using UnityEngine;

/// <summary>
/// Holds shaders in a prefab so that a shader bundle keeps them loaded.
/// </summary>
public class Shaderbundles : MonoBehaviour
{
    public Shader[] shaders;
}
