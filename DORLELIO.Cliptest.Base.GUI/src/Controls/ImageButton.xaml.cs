/*
 * Declares ImageButtonType with five button kinds: add, remove, save, discard and refresh.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace DORLELIO.Cliptest.Base.GUI.Controls
{
    public enum ImageButtonType
    {
        Add,
        Remove,
        Save,
        Discard,
        Refresh
    }
}
