using System.Windows;

namespace DORLELIO.Cliptest.Base.Misc.Extensions {

    /// <summary>
    /// Provides IsFocused property for UI elements 
    /// </summary>
    public static class FocusExtension {
        /// <summary>
        /// A dependency property for Focus
        /// </summary>
        public static readonly DependencyProperty IsFocusedProperty = DependencyProperty.RegisterAttached("IsFocused", typeof(bool), typeof(FocusExtension), new UIPropertyMetadata(false, OnIsFocusedPropertyChanged));

        /// <summary>
        /// Get IsFocused value
        /// </summary>
        /// <param name="obj">dependency property object</param>
        public static bool GetIsFocused(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsFocusedProperty);
        }

        /// <summary>
        /// Set IsFocused value
        /// </summary>
        /// <param name="obj">dependency property object</param>
        /// <param name="value">value</param>
        public static void SetIsFocused(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFocusedProperty, value);
        }

        static void OnIsFocusedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only UIElement targets are supported; any other element throws here.
            var uie = (UIElement)d;
            // Only a change to true moves focus. To focus again, the value must first be set back
            // to false, since an unchanged value raises no callback.
            if ((bool)e.NewValue) {
                uie.Focus();
            }
        }
    }
}
