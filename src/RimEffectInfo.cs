/*
 * Value type for a rim highlight, holding colour, power, weight and time, with static presets for
 * common states. The presets are plain mutable static fields, so calling Set on one changes it for
 * every later user.
 */
using System;
using UnityEngine;

[Serializable]
public struct RimEffectInfo {
    public Color color;
    public float power;
    public float weight;
    public float time;

    public RimEffectInfo(Color _color, float _power, float _weight, float _time) {
        color = _color; power = _power; weight = _weight; time = _time;
    }

    public static RimEffectInfo clear = new RimEffectInfo(Color.white, 0, 0, 0);
    public static RimEffectInfo hit = new RimEffectInfo(Color.white, 4, 1, 0.6f);
    public static RimEffectInfo invincible = new RimEffectInfo(Color.yellow, 5, 1, 1);
    public static RimEffectInfo super_armor = new RimEffectInfo(Color.red, 5, 1, 1);
    public static RimEffectInfo hyper_armor = new RimEffectInfo(new Color(0, 0.5f, 1, 1), 5, 1, 1);

    /// <summary>
    /// Restores the same values as the clear preset.
    /// </summary>
    public void Init() {
        Set(Color.white, 0, 0, 0);
    }

    public void Set(Color _color, float _power, float _weight, float _time) {
        color = _color; power = _power; weight = _weight; time = _time;
    }

    public void Set(RimEffectInfo other) {
        color = other.color; power = other.power; weight = other.weight; time = other.time;
    }
}
