// Stand-in for the Unity engine: Font, CharacterInfo and FontStyle. Plain: no glyphs are rasterized;
// a dynamic font remembers which characters were requested at which size and style.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public struct CharacterInfo
    {
        public int index;
        public Rect uv;
        public Rect vert;
        public float width;
        public int size;
        public FontStyle style;
        public bool flipped;
        public int advance { get { return (int)Math.Round(width); } set { width = value; } }
    }

    public sealed class Font : Object
    {
        readonly HashSet<long> m_Requested = new HashSet<long>();

        public Font() { name = ""; }
        public Font(string name) { this.name = name; }
        public int fontSize { get; set; } = 16;
        public static event Action<Font> textureRebuilt;

        static long Key(char c, int size, FontStyle style) { return ((long)c << 32) | ((long)(size & 0xFFFFFF) << 8) | (long)style; }
        public void RequestCharactersInTexture(string characters, int size, FontStyle style)
        {
            if (characters == null) return;
            foreach (char c in characters) m_Requested.Add(Key(c, size, style));
        }
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            int s = size > 0 ? size : fontSize;
            info = new CharacterInfo { index = ch, size = size, style = style, width = s * 0.5f, vert = new Rect(0f, 0f, s * 0.5f, -s) };
            return m_Requested.Contains(Key(ch, size, style));
        }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
    }
}
