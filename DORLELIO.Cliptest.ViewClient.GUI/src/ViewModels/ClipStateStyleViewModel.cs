/*
 * Holds one named clip state's row styles: one for cliptests, one for emptytests, and a switch
 * that says whether the two are used separately. GetStyle chooses between them by test type. When
 * the switch is off, the cliptest style serves both test types, which is why the header text
 * changes with the switch. Update pushes stored styles into the existing child view models on the
 * UI thread instead of replacing them, so bindings to the children stay attached.
 */
using System.Windows;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.ViewClient.GUI.Localization;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public class ClipStateStyleViewModel : ViewModelBase
    {
        #region Properties

        #region CliptestStyle

        private RowStyleViewModel _cliptestStyle;

        public RowStyleViewModel CliptestStyle
        {
            get => _cliptestStyle;
            set
            {
                if (value == _cliptestStyle)
                    return;

                _cliptestStyle = value;
                RaisePropertyChanged(nameof(CliptestStyle));
            }
        }

        /// <summary>
        /// Computed on every read; the UseDifferentStyles setter raises its notification. When the
        /// styles are shared, the label names both test types.
        /// </summary>
        public string CliptestStyleHeader
        {
            get
            {
                return UseDifferentStyles
                    ? LocalizeManager.Instance.Text_SettingsDisplay_ColorSelectionHeaderCliptest
                    : LocalizeManager.Instance.Text_SettingsDisplay_ColorSelectionHeaderCliptestAndEmptytest;
            }
        }

        #endregion

        #region UseDifferentStyles

        private bool _useDifferentStyles;

        public bool UseDifferentStyles
        {
            get => _useDifferentStyles;
            set
            {
                if (value == _useDifferentStyles)
                    return;

                _useDifferentStyles = value;
                RaisePropertyChanged(nameof(UseDifferentStyles));
                // Also raises notifications for EmptytestStyle and the header, because their
                // meaning or text depends on this switch.
                RaisePropertyChanged(nameof(EmptytestStyle));
                RaisePropertyChanged(nameof(CliptestStyleHeader));
            }
        }

        #endregion

        #region EmptytestStyle

        private RowStyleViewModel _emptytestStyle;

        public RowStyleViewModel EmptytestStyle
        {
            get => _emptytestStyle;
            set
            {
                if (value == _emptytestStyle)
                    return;

                _emptytestStyle = value;
                RaisePropertyChanged(nameof(EmptytestStyle));
            }
        }

        #endregion

        #region StyleName

        private string _styleName;

        public string StyleName
        {
            get => _styleName;
            set
            {
                if (value == _styleName)
                    return;

                _styleName = value;
                RaisePropertyChanged(nameof(StyleName));
                SettingsViewModel.SettingsChanged = true;
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Both children are built from the same defaultStyle but are separate instances, so
        /// editing one never alters the other. Assigning StyleName here also sets SettingsChanged.
        /// </summary>
        public ClipStateStyleViewModel(string styleName, string previewText, RowStyle defaultStyle)
        {
            StyleName = styleName;
            CliptestStyle = new RowStyleViewModel(defaultStyle, previewText);
            UseDifferentStyles = false;
            EmptytestStyle = new RowStyleViewModel(defaultStyle, previewText);
        }

        /// <summary>
        /// Example: with UseDifferentStyles false, TestType.EmptyTest still returns CliptestStyle.
        /// With it true, only EmptyTest returns EmptytestStyle and every other type returns
        /// CliptestStyle.
        /// </summary>
        public RowStyleViewModel GetStyle(TestType testType)
        {
            if (UseDifferentStyles)
            {
                return testType == TestType.EmptyTest ? EmptytestStyle : CliptestStyle;
            }
            return CliptestStyle;
        }

        /// <summary>
        /// Dispatcher.Invoke runs the body synchronously on the UI thread, so a caller on another
        /// thread blocks until it finishes. A null style is replaced with RowStyle.GetDefaults(),
        /// and the children are updated in place so existing references and bindings remain valid.
        /// </summary>
        public void Update(RowStyle cliptestStyle, bool useDifferentStyle, RowStyle emptytestStyle)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                CliptestStyle.Update(cliptestStyle ?? RowStyle.GetDefaults());
                UseDifferentStyles = useDifferentStyle;
                EmptytestStyle.Update(emptytestStyle ?? RowStyle.GetDefaults());
            });
        }
    }
}
