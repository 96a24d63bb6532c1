/*
 * Serializable pair of a speed and an aftertime value, set together by the constructor.
 */
using UnityEngine;

[System.Serializable]
public class MotionSpeedReserve {
    public float speed;
    public float aftertime;

    public MotionSpeedReserve(float _speed, float _aftertime) {
        speed = _speed;
        aftertime = _aftertime;
    }
}
