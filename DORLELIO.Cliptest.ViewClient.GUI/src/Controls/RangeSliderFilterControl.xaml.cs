/*
 * Implements a Telerik grid column filter that keeps rows whose column value lies within a
 * slider's selected range. Prepare binds the control to a bound column and, on first use, builds
 * one composite descriptor holding two conditions on the column's bound path: at least the lower
 * bound, and at most the upper bound. The activate button copies the slider selection into both
 * conditions and adds the composite to the grid's filters if it is not already there. The
 * deactivate button removes it, resets the bounds to Minimum and Maximum, and IsActive records
 * which button ran last.
 */
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using GridViewColumn = Telerik.Windows.Controls.GridViewColumn;
using Telerik.Windows.Data;

namespace DORLELIO.Cliptest.ViewClient.GUI.Controls;

/// <summary>
/// Interaction logic for RangeSliderFilterControl.xaml
/// </summary>
public partial class RangeSliderFilterControl : UserControl, IFilteringControl
{
    private GridViewBoundColumnBase m_column;

    private CompositeFilterDescriptor m_filter;

    private FilterDescriptor m_minFilter;

    private FilterDescriptor m_maxFilter;

    public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register("IsActive", typeof(bool), typeof(RangeSliderFilterControl), new PropertyMetadata((object)false));

    public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(int), typeof(RangeSliderFilterControl), new PropertyMetadata((object)0));

    public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(int), typeof(RangeSliderFilterControl), new PropertyMetadata((object)0));

    public bool IsActive
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return (bool)base.GetValue(IsActiveProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            base.SetValue(IsActiveProperty, value);
        }
    }

    public int Minimum
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return (int)base.GetValue(MinimumProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            base.SetValue(MinimumProperty, value);
        }
    }

    public int Maximum
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return (int)base.GetValue(MaximumProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            base.SetValue(MaximumProperty, value);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Prepare(GridViewColumn column)
    {
        m_column = column as GridViewBoundColumnBase;
        // Columns that are not bound columns get no filter.
        if (m_column == null)
        {
            return;
        }
        // The descriptors are built once and reused, so later Contains and Remove calls find the
        // same instance; the path comes from the first column prepared.
        if (m_filter == null)
        {
            InitFilter();
        }
        // For example, a selection of 10 to 50 yields the conditions >= 10 and <= 50.
        m_minFilter.Value = Slider.SelectionStart;
        m_maxFilter.Value = Slider.SelectionEnd;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void InitFilter()
    {
        string path = m_column.DataMemberBinding.Path.Path;
        m_filter = new CompositeFilterDescriptor();
        // The value starts as null and is filled in from the slider before the filter is ever
        // added.
        m_minFilter = new FilterDescriptor(path, FilterOperator.IsGreaterThanOrEqualTo, null);
        m_filter.FilterDescriptors.Add(m_minFilter);
        m_maxFilter = new FilterDescriptor(path, FilterOperator.IsLessThanOrEqualTo, null);
        m_filter.FilterDescriptors.Add(m_maxFilter);
    }

    private void Button_Click_Activate(object sender, RoutedEventArgs e)
    {
        m_minFilter.Value = Slider.SelectionStart;
        m_maxFilter.Value = Slider.SelectionEnd;
        // Repeated activation must not add the composite twice; since it is changed in place, an
        // already added filter simply picks up the new bounds.
        if (!m_column.DataControl.FilterDescriptors.Contains(m_filter))
        {
            m_column.DataControl.FilterDescriptors.Add(m_filter);
        }
        IsActive = true;
    }

    private void Button_Click_Deactivate(object sender, RoutedEventArgs e)
    {
        if (m_column.DataControl.FilterDescriptors.Contains(m_filter))
        {
            m_column.DataControl.FilterDescriptors.Remove(m_filter);
        }
        // The descriptors are widened to the full Minimum to Maximum range, but the slider's own
        // selection is left unchanged.
        m_minFilter.Value = Minimum;
        m_maxFilter.Value = Maximum;
        IsActive = false;
    }
}
