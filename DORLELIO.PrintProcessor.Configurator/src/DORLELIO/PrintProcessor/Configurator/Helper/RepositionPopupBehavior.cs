/*
 * Keeps a Popup aligned with its placement target when the owning window moves or resizes. It
 * hooks the window's LocationChanged and SizeChanged events and nudges the popup's offset on each
 * one.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;

namespace DORLELIO.PrintProcessor.Configurator.Helper
{
    public class RepositionPopupBehavior : Behavior<Popup>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            // PlacementTarget must already sit in a window when the behavior attaches. If no
            // window is found, no handlers are hooked and the popup will not follow.
            var owner = Window.GetWindow(AssociatedObject.PlacementTarget);
            if (owner == null) return;

            owner.LocationChanged += OnLocationChanged;
            owner.SizeChanged += OnSizeChanged;

            AssociatedObject.Loaded += AssociatedObject_Loaded;
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {

        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            // The owner is looked up again rather than stored, so unhooking reaches only the
            // window that the target belongs to at detach time.
            var owner = Window.GetWindow(AssociatedObject.PlacementTarget);
            if (owner == null) return;

            owner.LocationChanged -= OnLocationChanged;
            owner.SizeChanged -= OnSizeChanged;

            AssociatedObject.Loaded -= AssociatedObject_Loaded;
        }

        private void OnLocationChanged(object sender, EventArgs e)
        {
            // Changing HorizontalOffset makes the Popup recompute its placement against the
            // target. Restoring it right after leaves the net offset unchanged, for example 0 to 1
            // and back to 0.
            var offset = AssociatedObject.HorizontalOffset;
            AssociatedObject.HorizontalOffset = offset + 1;
            AssociatedObject.HorizontalOffset = offset;
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Same nudge as for a move, so a resize also realigns the popup.
            var offset = AssociatedObject.HorizontalOffset;
            AssociatedObject.HorizontalOffset = offset + 1;
            AssociatedObject.HorizontalOffset = offset;
        }
    }
}
