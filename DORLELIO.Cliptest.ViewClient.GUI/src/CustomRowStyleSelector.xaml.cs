/*
 * Gives every row the one style held in CurrentStyle, whatever item or container is passed in.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI
{
    public class CustomRowStyleSelector : StyleSelector
    {
        public Style CurrentStyle { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // Returns null until CurrentStyle is assigned, and the same instance serves every row.
            return CurrentStyle;
        }
    }
}
