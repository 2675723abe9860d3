/*
 * Attached property that lets a binding close a RadWindow. When the bound value changes, the
 * handler copies it into the window's DialogResult. A true or false value then closes the window,
 * while null only clears the result.
 */
using System.Windows;
using Telerik.Windows.Controls;

namespace DORLELIO.Cliptest.Base.GUI.Helpers
{
	public static class RadWindowDialogCloser
	{
		public static readonly DependencyProperty BindableDialogResultProperty =
			DependencyProperty.RegisterAttached("DialogResult", typeof(bool?),
			typeof(RadWindowDialogCloser), new PropertyMetadata(BindableDialogResultPropertyChanged));

		public static void SetDialogResult(RadWindow radWindow, bool? value)
		{
			if (radWindow != null)
			{
				radWindow.SetValue(RadWindow.DialogResultProperty, value);
				if (value != null)
				{
					radWindow.Close();
				}
			}
		}

		public static bool? GetDialogResult(RadWindow radWindow)
		{
			if (radWindow != null)
			{
				// Reads this attached value, not RadWindow's own DialogResult.
				return radWindow.GetValue(BindableDialogResultProperty) as bool?;
			}
			else
			{
				return null;
			}
		}

		private static void BindableDialogResultPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// A target that is not a RadWindow becomes null, and SetDialogResult ignores it.
			SetDialogResult(d as RadWindow, e.NewValue as bool?);
		}
	}
}
