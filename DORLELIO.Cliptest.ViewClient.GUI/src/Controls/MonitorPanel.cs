/*
 * Declares a layout panel whose measure and arrange passes simply return whatever the inherited
 * Panel behavior computes.
 */
using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Controls;

public class MonitorPanel : Panel
{
    protected override Size ArrangeOverride(Size finalSize)
    {
        return base.ArrangeOverride(finalSize);
    }

    protected override Size MeasureOverride(Size availableSize)
    {
        return base.MeasureOverride(availableSize);
    }
}
