/*
 * Base component for effect animators driven by a setting of type T.
 */
using UnityEngine;

public abstract class csFxAnimator<T> : MonoBehaviour
{
    public abstract void INIT(T InitialSetting);
    public abstract void RESET();
    public abstract void UPDATEANIMATION(float DeltaTime);
}
