/*
 * Finds coordinates of the form digits:digits, with 1 to 4 digits each, in a label's text. Each
 * one is replaced with enough spaces to cover its width, and a copy of the template label showing
 * it is placed over those spaces, under a child widget named CoordinateParent. Lines are wrapped
 * here by tracking the width left on the row, and the result is written back as the label's text;
 * Reset runs first on every pass.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabelPostProcess
{
    public static void ProcessCoordinate(UILabel uiLabel, GameObject template)
    {
        Reset(uiLabel);

        string pattern = @"\d{1,4}:\d{1,4}";
        MatchCollection matches = Regex.Matches(uiLabel.processedText, pattern);

        if (template == null || matches.Count < 1)
            return;

        UIWidget parent = NGUITools.AddWidget<UIWidget>(uiLabel.gameObject);
        parent.depth = uiLabel.depth + 1;
        parent.name = "CoordinateParent";

        uiLabel.alignment = NGUIText.Alignment.Left;
        uiLabel.pivot = UIWidget.Pivot.TopLeft;

        int fontsize = uiLabel.fontSize;
        float width = uiLabel.width;
        float lineSpacing = uiLabel.fontSize + uiLabel.effectiveSpacingY;
        float charSpacing = uiLabel.effectiveSpacingX;
        string processedText = uiLabel.processedText;
        // Loads this label's font settings into NGUIText so GetGlyphWidth measures with them; this
        // is repeated after each overlay is added for the same reason.
        uiLabel.UpdateNGUIText();

        StringBuilder realText = new StringBuilder();

        int rowNum = 0;
        // posX is the width left on the current row, so an item's x is width - posX from the
        // top-left pivot.
        float posX = width;

        var match = matches[0];
        float charWidth = NGUIText.GetGlyphWidth((int) ' ', 0) + charSpacing;

        for (int i = 0; i < processedText.Length; i++)
        {
            // 坐标的处理
            if (match != null && match.Index == i)
            {
                int charNum = CalcuNumOfPlaceholder(match.Value, charSpacing);
                // With width 300, posX 40, a space width of 10 and 5 placeholders, 40 - 50 < 0, so
                // the coordinate starts a new row.
                if (posX - charWidth*charNum < 0)
                {
                    realText.Append('\n');
                    rowNum++;
                    posX = width;
                }
                // y is the middle of the row: with font size 20 and spacing 4, row 1 gives -1.5 *
                // 24 = -36.
                AddCoordinate(match.Value, width - posX, -(rowNum + 0.5f)*lineSpacing, parent.gameObject, template);
                uiLabel.UpdateNGUIText();

                posX -= (charWidth*charNum);
                realText.Append(' ', charNum);

                i += match.Length - 1;
                match = match.NextMatch();
            }
            else
            {
                //普通符号的处理
                char ch = processedText[i];
                if (ch == '\n')
                {
                    rowNum++;
                    posX = width;
                    realText.Append(ch);
                    continue;
                }
                float glyphWidth = NGUIText.GetGlyphWidth(ch, 0) + charSpacing;
                // Glyphs with no positive width count as one font size.
                glyphWidth = glyphWidth > 0 ? glyphWidth : fontsize;
                if (posX - glyphWidth < 0)
                {
                    realText.Append('\n');
                    rowNum++;
                    posX = width;
                }
                realText.Append(ch);
                posX -= glyphWidth;
            }
        }
       
        uiLabel.text = realText.ToString();
    }

    public static void Reset(UILabel uiLabel)
    {
        Transform parent = uiLabel.transform.FindChild("CoordinateParent");
        if (parent != null)
            NGUITools.Destroy(parent.gameObject);
    }

    public static bool IsMatch(string text)
    {
        string pattern = @"\d{1,4}:\d{1,4}";
        foreach (Match m in Regex.Matches(text, pattern))
        {
            Debug.Log(string.Format("'{0}' found at index {1}.", m.ToString(), m.Index));
        }

        return true;
    }

    #region Private methods

    static void AddCoordinate(string text, float x, float y, GameObject parent, GameObject template)
    {
        GameObject go = NGUITools.AddChild(parent, template);
        go.SetActive(true);
        go.transform.localPosition = new Vector3(x, y, 0);
        UILabel label = go.GetComponent<UILabel>();
        label.text = text;
    }

    /// <summary>
    /// Glyph widths summing to 45 with a space width of 8 give ceil(5.625) = 6 spaces; 4 is used
    /// when the space width isn't positive.
    /// </summary>
    static int CalcuNumOfPlaceholder(string text, float spaceingX)
    {
        float length = 0;
        for (int i = 0; i < text.Length; i++)
            length += NGUIText.GetGlyphWidth((int) text[i], 0) + spaceingX;

        float space = NGUIText.GetGlyphWidth(' ', 0) + spaceingX;
        return space > 0 ? Mathf.CeilToInt(length/space) : 4;
    }
    #endregion
}
