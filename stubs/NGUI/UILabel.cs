// Stand-in for NGUI's UILabel: keeps its text, colour and font; the printed size is estimated from the text.
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget
{
    static readonly Regex symbols = new Regex(@"\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?[bisuBISU]|/?sub|/?sup|/?url(=[^\]]*)?)\]");

    [SerializeField] string mText = "";
    [SerializeField] Font mTrueTypeFont;
    [SerializeField] int mFontSize = 16;

    public string text { get { return mText; } set { mText = value ?? ""; } }
    public Font trueTypeFont { get { return mTrueTypeFont; } set { mTrueTypeFont = value; } }
    public int fontSize { get { return mFontSize; } set { mFontSize = value; } }

    /// <summary>Size of the printed text: half the font size per character, one font size per line.</summary>
    public Vector2 printedSize
    {
        get
        {
            var lines = symbols.Replace(mText, "").Split('\n');
            int longest = 0;
            foreach (var line in lines) longest = Mathf.Max(longest, line.Length);
            return new Vector2(longest * mFontSize * 0.5f, lines.Length * mFontSize);
        }
    }

    public void UpdateNGUIText() { }
}
