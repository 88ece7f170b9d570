// Stand-in for NGUI's NGUIText: colour parsing and encoding, and glyph widths from the font size.
using UnityEngine;

/// <summary>
/// Keeps text settings in static fields and reads or writes hex colours through NGUIMath, taking
/// the 32-bit form when eight or more characters follow offset; with fontSize 16 and fontScale 1, a
/// Latin glyph is 8 wide.
/// </summary>
public static class NGUIText
{
    public enum Alignment
    {
        Automatic,
        Left,
        Center,
        Right,
        Justified,
    }

    public static int fontSize = 16;
    public static float fontScale = 1f;
    public static Alignment alignment = Alignment.Left;
    public static int rectWidth = 1000000;
    public static int rectHeight = 1000000;
    public static float spacingX = 0f;
    public static float spacingY = 0f;
    public static int finalSize = 0;

    public static void Update()
    {
        finalSize = fontSize;
    }

    // Without a font, a glyph is half the font size wide, or the whole size for a CJK glyph.
    public static float GetGlyphWidth(int ch, int prev)
    {
        if (ch < 32)
        {
            return 0f;
        }
        int size = finalSize > 0 ? finalSize : fontSize;
        return (ch >= 0x2E80 ? size : size * 0.5f) * fontScale;
    }

    public static Color ParseColor(string text)
    {
        return ParseColor(text, 0);
    }

    public static Color ParseColor(string text, int offset)
    {
        return text.Length - offset >= 8 ? ParseColor32(text, offset) : ParseColor24(text, offset);
    }

    public static Color ParseColor24(string text, int offset)
    {
        float f = 1f / 255f;
        return new Color(f * HexByte(text, offset), f * HexByte(text, offset + 2), f * HexByte(text, offset + 4));
    }

    public static Color ParseColor32(string text, int offset)
    {
        float f = 1f / 255f;
        return new Color(f * HexByte(text, offset), f * HexByte(text, offset + 2), f * HexByte(text, offset + 4),
            f * HexByte(text, offset + 6));
    }

    static int HexByte(string text, int offset)
    {
        return (NGUIMath.HexToDecimal(text[offset]) << 4) | NGUIMath.HexToDecimal(text[offset + 1]);
    }

    public static string EncodeColor(Color c)
    {
        return EncodeColor24(c);
    }

    public static string EncodeColor24(Color c)
    {
        int i = 0xFFFFFF & (NGUIMath.ColorToInt(c) >> 8);
        return NGUIMath.DecimalToHex24(i);
    }
}
