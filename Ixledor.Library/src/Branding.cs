/*
 * Holds the product branding as a plain object with public, writable fields for names, colours,
 * images and intro slides. Every image is a new empty bitmap of a fixed size, so each Theme builds
 * its own set of bitmaps. ThemeFactory builds a default theme and changes only its long name.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Ixledor.Branding
{
	/// <summary>
	/// The product's look: names, colours and images. The images are blank placeholders.
	/// </summary>
	public class Theme
	{
		public string NameShort = "Ixledor";
		public string NameLong = "Ixledor Hotspot";
		public string SsidExtension = "";
		public string URLModifier = "";

		public Color ColorFontDark = Color.FromArgb(40, 40, 40);
		public Color ColorFontMedium = Color.FromArgb(100, 100, 100);
		public Color ColorBackMediumDark = Color.FromArgb(225, 225, 225);
		public Color ColorSettingBorder = Color.FromArgb(190, 190, 190);
		public Color ColorButton = Color.FromArgb(60, 130, 200);
		public Color ColorBackDark = Color.FromArgb(50, 50, 50);

		/// <summary>
		/// A new Bitmap starts with all pixels zero, which is transparent in its default 32-bit
		/// ARGB format; these are 16 by 16.
		/// </summary>
		public Image BoxOver = Blank(16, 16), BoxDefault = Blank(16, 16), BoxDown = Blank(16, 16), RowProgress = Blank(16, 16);
		public Image ListExpandDefault = Blank(16, 16), ListExpandDown = Blank(16, 16), ListExpandOver = Blank(16, 16);
		public Image ListCollapseDefault = Blank(16, 16), ListCollapseDown = Blank(16, 16), ListCollapseOver = Blank(16, 16);
		public Image ClientProgress = Blank(32, 32), ClientOver = Blank(32, 32), ClientDown = Blank(32, 32), ClientDefault = Blank(32, 32), ClientDisabled = Blank(32, 32);
		public Image AccessInternetEnabled = Blank(16, 16), AccessInternetDisabled = Blank(16, 16), AccessLocalEnabled = Blank(16, 16), AccessLocalDisabled = Blank(16, 16);
		public Image ServiceEnabledDouble = Blank(32, 32), ServiceDisabledDouble = Blank(32, 32);
		public Image LogoBox = Blank(48, 48);

		/// <summary>
		/// Two 480 by 320 slides in each set.
		/// </summary>
		public IEnumerable<Bitmap> IntroSlides_Usage = new[] { Blank(480, 320), Blank(480, 320) };
		public IEnumerable<Bitmap> IntroSlides_Pro = new[] { Blank(480, 320), Blank(480, 320) };

		public static Bitmap Blank(int width, int height)
		{
			return new Bitmap(width, height);
		}
	}

	public static class ThemeFactory
	{
		/// <summary>
		/// A theme whose long name is the short name with the given prefix and suffix.
		/// </summary>
		public static Theme GetNewTheme(string prefix, string suffix)
		{
			Theme theme = new Theme();
			// For example, the prefix "My " and the suffix " Plus" give "My Ixledor Plus"; the
			// short name stays "Ixledor".
			theme.NameLong = prefix + theme.NameShort + suffix;
			return theme;
		}
	}
}

namespace Ixledor.BuildProps
{
	public static class Props
	{
		/// <summary>
		/// These fields are static and writable, so a change is seen by all code in the process.
		/// </summary>
		public static bool beta = false;
		public static string webSub = "www";
		public static string baseUrl = "ixledor.invalid";
	}
}
