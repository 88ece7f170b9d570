/*
 * Shared UI colours parsed once from hex strings, and a helper that tints text with NGUI colour
 * markup.
 */
using UnityEngine;

public static class ColorConstant
{
	public static readonly Color Red = NGUIText.ParseColor("fb1506");
	public static readonly Color Green = NGUIText.ParseColor("43e024");
	public static readonly Color Yellow = NGUIText.ParseColor("f4b52d");
	public static readonly Color White = NGUIText.ParseColor("cfcfcf");
    public static readonly Color Grey = NGUIText.ParseColor("787878");
    public static readonly Color Khaki = NGUIText.ParseColor("C3B35D");

	public static string FormatWithColor(string text, Color color)
	{
		// Yields "[hex]text[-]"; the [-] ends the tint after this text.
		return string.Format("[{0}]{1}[-]", NGUIText.EncodeColor(color), text);
	}
}
