using System.Windows;
using Telerik.Windows.Controls;

namespace DORLELIO.PrintProcessor.Configurator.Helper
{
    /// <summary>
    /// Lets a view model close a RadWindow and set its DialogResult, either directly or through a
    /// binding on the attached property.
    /// </summary>
    public static class RadWindowDialogCloser
    {
        // Using a DependencyProperty as the backing store for BindableDialogResult.  
        // This enables animation, styling, binding, etc...  
        public static readonly DependencyProperty BindableDialogResultProperty =
            DependencyProperty.RegisterAttached("DialogResult", typeof(bool?),
                typeof(RadWindowDialogCloser),
                new PropertyMetadata(BindableDialogResultPropertyChanged));

        /// <summary>
        /// A null window is ignored. A null value sets DialogResult but leaves the window open.
        /// </summary>
        public static void SetDialogResult(RadWindow radWindow, bool? value)
        {
            if (radWindow == null) return;

            // Actually set the DialogResult of the RadWindow.  
            radWindow.SetValue(RadWindow.DialogResultProperty, value);

            // Close the RadWindow if we have a value (can't set DialogResult unless closing)  
            if (value != null) radWindow.Close();
        }

        /// <summary>
        /// Runs when the bound attached value changes. A non-RadWindow target becomes null and is
        /// ignored.
        /// </summary>
        private static void BindableDialogResultPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var radWindow = d as RadWindow;

            // Set the RadWindow's DialogResult to our bound value  
            SetDialogResult(radWindow, e.NewValue as bool?);
        }

        public static bool? GetDialogResult(RadWindow radWindow)
        {
            // Return our bindable dependency property as RadWindow's DialogResult.  
            return radWindow?.GetValue(BindableDialogResultProperty) as bool?;
        }
    }
}
