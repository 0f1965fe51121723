/*
 * Extension methods that build a new Font from an existing one with a changed style or size,
 * leaving the source font unchanged. Each call allocates a Font that the caller owns and must
 * dispose.
 */
using System.Drawing;

namespace _selraLio
{
	public static class ExtensionMethodsFont
	{
		public static Font AsRegular(this Font font)
		{
			return new Font(font, FontStyle.Regular);
		}

		public static Font SetSize(this Font font, float emSize)
		{
			// Keeps the family and style but uses the constructor's default unit, points, whatever
			// unit the source font had.
			return new Font(font.FontFamily, emSize, font.Style);
		}

		public static Font SetBold(this Font font)
		{
			// Set methods OR the flag in, so they are idempotent; Toggle methods XOR it, flipping
			// it on or off; Remove methods AND with its complement, clearing it.
			return new Font(font, font.Style | FontStyle.Bold);
		}
		public static Font SetUnderLine(this Font font)
		{
			return new Font(font, font.Style | FontStyle.Underline);
		}
		public static Font SetItalic(this Font font)
		{
			return new Font(font, font.Style | FontStyle.Italic);
		}

		public static Font ToggleBold(this Font font)
		{
			return new Font(font, font.Style ^ FontStyle.Bold);
		}
		public static Font ToggleUnderLine(this Font font)
		{
			return new Font(font, font.Style ^ FontStyle.Underline);
		}
		public static Font ToggleItalic(this Font font)
		{
			return new Font(font, font.Style ^ FontStyle.Italic);
		}

		public static Font RemoveBold(this Font font)
		{
			return new Font(font, font.Style & ~FontStyle.Bold);
		}
		public static Font RemoveUnderLine(this Font font)
		{
			return new Font(font, font.Style & ~FontStyle.Underline);
		}
		public static Font RemoveItalic(this Font font)
		{
			return new Font(font, font.Style & ~FontStyle.Italic);
		}

	}
}
