/*
 * Holds one static helper, CreateAppStyleBy, which takes a color and an optional changeImmediately
 * flag.
 */
using System.Windows;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace DORLELIO.Cliptest.Base.GUI.Helpers
{
	public static class ThemeManagerHelper
	{
		public static void CreateAppStyleBy(Color color, bool changeImmediately = false)
		{
		}
	}
}
