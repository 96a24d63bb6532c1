// Stand-in for NGUI: UILabel (text widget, measured with a fixed glyph width) and UIFont.
using System.Text.RegularExpressions;
using UnityEngine;

public class UIFont : MonoBehaviour { }

public class UILabel : UIWidget
{
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

    static readonly Regex s_Symbols = new Regex(@"\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?[biusBIUS]|/?sub|/?sup|/?url(?:=[^\]]*)?)\]");

    [SerializeField] string mText = "";
    [SerializeField] int mFontSize = 16;
    [SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
    [SerializeField] Object mFont;
    public FontStyle fontStyle = FontStyle.Normal;
    public bool supportEncoding = true;
    public int maxLineCount;

    public string text
    {
        get { return mText; }
        set
        {
            mText = value ?? "";
            isChanged = true;
            ProcessText();
        }
    }

    public int fontSize { get { return mFontSize; } set { mFontSize = Mathf.Max(1, value); isChanged = true; ProcessText(); } }
    public Object ambigiousFont { get { return mFont; } set { mFont = value; isChanged = true; } }
    public Font trueTypeFont { get { return mFont as Font; } set { mFont = value; } }

    // The text as shown: colour and style symbols removed when encoding is on, lines capped by maxLineCount.
    public string processedText
    {
        get
        {
            string s = supportEncoding ? s_Symbols.Replace(mText, "") : mText;
            if (maxLineCount > 0)
            {
                string[] lines = s.Split('\n');
                if (lines.Length > maxLineCount) s = string.Join("\n", lines, 0, maxLineCount);
            }
            return s;
        }
    }

    public Vector2 printedSize
    {
        get
        {
            string[] lines = processedText.Split('\n');
            int longest = 0;
            foreach (string l in lines) longest = Mathf.Max(longest, l.Length);
            // Every character counts as half the font size wide, whereas NGUI measures each glyph
            // of the font. At size 16 and width 100, twelve characters fit a line, so a
            // 30-character line wraps to three lines: 96 wide and 48 high.
            float glyph = mFontSize * 0.5f;
            if (mOverflow != Overflow.ResizeFreely && glyph > 0f && mWidth > 0)
            {
                int perLine = Mathf.Max(1, (int)(mWidth / glyph));
                int count = 0;
                foreach (string l in lines) count += Mathf.Max(1, (l.Length + perLine - 1) / perLine);
                return new Vector2(Mathf.Min(longest, perLine) * glyph, count * mFontSize);
            }
            return new Vector2(longest * glyph, lines.Length * mFontSize);
        }
    }

    void ProcessText()
    {
        if (mOverflow == Overflow.ResizeFreely)
        {
            Vector2 s = printedSize;
            mWidth = Mathf.CeilToInt(s.x);
            mHeight = Mathf.CeilToInt(s.y);
        }
        else if (mOverflow == Overflow.ResizeHeight)
        {
            mHeight = Mathf.CeilToInt(printedSize.y);
        }
    }

    public void SetWidth(int w) { mWidth = Mathf.Max(0, w); isChanged = true; }
    public void SetColor(Color32 c) { color = c; }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight)
        {
            Vector2 s = printedSize;
            mWidth = Mathf.Max(mWidth, Mathf.CeilToInt(s.x));
            mHeight = Mathf.Max(mHeight, Mathf.CeilToInt(s.y));
        }
        else ProcessText();
    }
}
