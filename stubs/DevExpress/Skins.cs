// Stand-in for DevExpress skins and look-and-feel (DevExpress.Skins, DevExpress.LookAndFeel; DevExpress is not served): a skin is a set of
// named elements, each with its colours and an image that can be painted; the controls of this stand-in draw with plain WinForms.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DevExpress.Utils
{
	public class AppearanceObject
	{
		public Color BackColor { get; set; } = Color.Empty;
		public Color BackColor2 { get; set; } = Color.Empty;
		public Color ForeColor { get; set; } = Color.Empty;
		public Font Font { get; set; }
	}
}

namespace DevExpress.LookAndFeel
{
	public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, WindowsXP, Skin }

	public class UserLookAndFeel
	{
		public static UserLookAndFeel Default { get; } = new UserLookAndFeel();

		public bool UseDefaultLookAndFeel { get; set; } = true;
		public LookAndFeelStyle Style { get; set; } = LookAndFeelStyle.Skin;
		public string SkinName { get; set; } = "DevExpress Style";
		public Color SkinMaskColor { get; set; } = Color.Empty;

		public event EventHandler StyleChanged;

		internal void OnStyleChanged() => StyleChanged?.Invoke(this, EventArgs.Empty);
	}

	public static class LookAndFeelHelper
	{
		/// <summary>Tells everyone that watches the default look and feel to draw again.</summary>
		public static void ForceDefaultLookAndFeelChanged() => UserLookAndFeel.Default.OnStyleChanged();
	}
}

namespace DevExpress.Skins
{
	using DevExpress.LookAndFeel;

	public enum SkinProductId { Common, Editors, Bars, Ribbon, Grid, Printing, Docking, Navigation }

	public class SkinElementInfo
	{
		public bool UseSolidColors { get; set; } = true;
	}

	public class SkinImage
	{
		public Image Image { get; set; } = new Bitmap(16, 16);
	}

	public class SkinColor
	{
		public Color BackColor { get; set; } = Color.Empty;
		public Color BackColor2 { get; set; } = Color.Empty;
	}

	public class SkinElement
	{
		public SkinElement(string name) { Name = name; }

		public string Name { get; }
		public SkinElementInfo ActualInfo { get; } = new SkinElementInfo();
		public SkinImage Image { get; } = new SkinImage();
		public SkinColor Color { get; } = new SkinColor();
	}

	/// <summary>A skin: its elements by name, made when first asked for.</summary>
	public class Skin
	{
		private readonly Dictionary<string, SkinElement> elements = new Dictionary<string, SkinElement>();

		public SkinElement this[string name]
		{
			get
			{
				if (!elements.TryGetValue(name, out var element))
					elements[name] = element = new SkinElement(name);
				return element;
			}
		}
	}

	/// <summary>The skins by product and skin name.</summary>
	public static class SkinManager
	{
		private static readonly Dictionary<string, Skin> skins = new Dictionary<string, Skin>();

		internal static Skin GetSkin(SkinProductId product, UserLookAndFeel lookAndFeel)
		{
			var key = product + "/" + (lookAndFeel ?? UserLookAndFeel.Default).SkinName;
			if (!skins.TryGetValue(key, out var skin))
				skins[key] = skin = new Skin();
			return skin;
		}

		public static SkinElement GetSkinElement(SkinProductId product, UserLookAndFeel lookAndFeel, string elementName)
			=> GetSkin(product, lookAndFeel)[elementName];
	}

	public static class RibbonSkins
	{
		public const string SkinTabHeaderBackground = "TabHeaderBackground";

		public static Skin GetSkin(UserLookAndFeel lookAndFeel) => SkinManager.GetSkin(SkinProductId.Ribbon, lookAndFeel);
	}
}
