using System.Collections.Generic;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace DORLELIO.Cliptest.Base.GUI.Helpers
{
	/// <summary>
	/// The theme manager class that contains theme variables and methods. Sole
	/// purpose is to centralize the theme into on class.
	/// </summary>
	public static class ThemeManager
	{
		// stored theme values
		private static Dictionary<object, object> _accents;

		/// <summary>
		/// Static constructor that instantiates the _accents dictionary.
		/// </summary>
		static ThemeManager()
		{
			// create a new dictionary for the colors and brushes
			_accents = new()
			{
				// create a blue color and brush
				{ "BlueColor", (Color)ColorConverter.ConvertFromString("#2F4E66") },
				{ "BlueBrush", new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2F4E66")) },

				// create a red color and brush
				{ "RedColor", (Color)ColorConverter.ConvertFromString("#CCE51400") },
				{ "RedBrush", new SolidColorBrush((Color)ColorConverter.ConvertFromString("#CCE51400")) },

				// create a orange color and brush
				{ "OrangeColor", (Color)ColorConverter.ConvertFromString("#CCFA6800") },
				{ "OrangeBrush", new SolidColorBrush((Color)ColorConverter.ConvertFromString("#CCFA6800")) },

				// create a lime color and brush
				{ "LimeColor", (Color)ColorConverter.ConvertFromString("#CCA4C400") },
				{ "LimeBrush", new SolidColorBrush((Color)ColorConverter.ConvertFromString("#CCA4C400")) },

				// create a emerald color and brush
				{ "EmeraldColor", (Color)ColorConverter.ConvertFromString("#CC008A00") },
				{ "EmeraldBrush", new SolidColorBrush((Color)ColorConverter.ConvertFromString("#CC008A00")) },

				// create a color and brush that can be used as a light color
				{ "LightForegroundColor", (Color)ColorConverter.ConvertFromString("#FFFFFF")},
				{ "LightForegroundBrush", new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"))},

				// create a gray color and brush
				{ "GrayColor5", (Color)ColorConverter.ConvertFromString("#FFB9B9B9") },
				{ "GrayBrush5", new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFB9B9B9")) },

				// set the dialog message font size
				{ "DialogMessageFontSize", 15.0 }
			};
		}

		/// <summary>
		/// The red color accent.
		/// </summary>
		public static Color RedColor
		{
			get
			{ return (Color)_accents["RedColor"]; }
		}

		/// <summary>
		/// The red brush accent.
		/// </summary>
		public static Brush RedBrush
		{
			get
			{ return _accents["RedBrush"] as Brush; }
		}

		/// <summary>
		/// The green (emerald) color accent.
		/// </summary>
		public static Color EmeraldColor
		{
			get
			{ return (Color)_accents["EmeraldColor"]; }
		}

		/// <summary>
		/// The green (emerald) color brush.
		/// </summary>
		public static Brush EmeraldBrush
		{
			get
			{ return _accents["EmeraldBrush"] as Brush; }
		}

		/// <summary>
		/// The orange color accent.
		/// </summary>
		public static Color OrangeColor
		{
			get
			{ return (Color)_accents["OrangeColor"]; }
		}

		/// <summary>
		/// The orange brush accent.
		/// </summary>
		public static Brush OrangeBrush
		{
			get
			{ return _accents["OrangeBrush"] as Brush; }
		}

		/// <summary>
		/// The lime color accent.
		/// </summary>
		public static Color LimeColor
		{
			get
			{ return (Color)_accents["LimeColor"]; }
		}

		/// <summary>
		/// The lime brush accent.
		/// </summary>
		public static Brush LimeBrush
		{
			get
			{ return _accents["LimeBrush"] as Brush; }
		}

		/// <summary>
		/// The blue color accent.
		/// </summary>
		public static Color AccentColor
		{
			get
			{ return (Color)_accents["BlueColor"]; }
		}

		/// <summary>
		/// The blue brush accent.
		/// </summary>
		public static Brush AccentBrush
		{
			get
			{ return _accents["BlueBrush"] as Brush; }
		}

		/// <summary>
		/// Configures the application level Telerik theme to the Windows 11 theme and its
		/// accent color to the stored blue color.
		/// </summary>
		public static void ConfigureApplicationTheme()
		{
			// set the theme to Windows 11 theme
			StyleManager.ApplicationTheme = new Windows11Theme();

			// set the color theme
			Windows11Palette.Palette.AccentColor = Color.FromArgb(255, 47, 78, 102);
		}
	}
}
