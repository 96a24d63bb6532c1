using UnityEngine;

// A table colour (r, g, b, a in 0..1), used as a UnityEngine.Color.
[System.Serializable]
public class COLOR
{
    public float r;
    public float g;
    public float b;
    public float a = 1.0f;

    public static implicit operator Color(COLOR c)
    {
        return c == null ? Color.white : new Color(c.r, c.g, c.b, c.a);
    }
}
