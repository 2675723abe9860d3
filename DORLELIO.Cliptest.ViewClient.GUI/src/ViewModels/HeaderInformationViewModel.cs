/*
 * Holds a header entry's kind and visibility as bindable state. It raises a change notification
 * through the base view model only when a new value differs, so bound views skip redundant
 * refreshes. It also exposes an ExtendedOperatorHeaderViewModel reference that only code within
 * the class can assign.
 */
namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    using System.Windows;
    using DORLELIO.Cliptest.Base.DataTypes.Enums;
    using DORLELIO.Cliptest.Base.GUI.ViewModels;

    using System.Runtime.CompilerServices;
    using System.Diagnostics;
    public partial class HeaderInformationViewModel : ViewModelBase
    {
        private HeaderInformationType type;
        private Visibility isVisible;
        /// <summary>
        /// Hidden from debugger variable windows; the DataContext property still shows its value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ExtendedOperatorHeaderViewModel dataContext;
        public HeaderInformationType Type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => type;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                bool b = default;
                // Equal values return early, so setting the current value fires no notification.
                b = value == type;
                if (b)
                {
                    return;
                }
                type = value;
                // Raised after the field update, so handlers reading Type see the new value.
                base.RaisePropertyChanged(nameof(Type));
            }
        }
        public Visibility IsVisible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => isVisible;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                bool b = default;
                b = value == isVisible;
                if (b)
                {
                    return;
                }
                isVisible = value;
                base.RaisePropertyChanged(nameof(IsVisible));
            }
        }
        public ExtendedOperatorHeaderViewModel DataContext
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => dataContext;
            // Unlike the other setters, assignment here raises no change notification.
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => dataContext = value;
        }
    }

}
