/*
 * Holds the row styles for one clip test state: a main style, an optional separate style for empty
 * tests, and a flag that decides whether the separate one is used. GetStyle picks between them by
 * test type, and Update refreshes both in place from stored settings.
 */
using System.Runtime.CompilerServices;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Base.GUI.ViewModels.Test
{
    public class ClipStateStyleViewModel : ViewModelBase
    {
        private RowStyleViewModel _cliptestStyle;
        private bool _useDifferentStyles;
        private RowStyleViewModel _emptytestStyle;
        private string _styleName;

        public RowStyleViewModel CliptestStyle
        {
            get { return _cliptestStyle; }
            set
            {
                if (ReferenceEquals(value, _cliptestStyle))
                {
                    return;
                }
                _cliptestStyle = value;
                RaisePropertyChanged("CliptestStyle");
            }
        }

        /// <summary>
        /// The header text depends on the flag, which is why UseDifferentStyles raises a change for
        /// this property.
        /// </summary>
        public string CliptestStyleHeader => UseDifferentStyles ? "Style for Cliptests" : "Style for Cliptests and Emptytests";

        public bool UseDifferentStyles
        {
            get { return _useDifferentStyles; }
            set
            {
                if (value == _useDifferentStyles)
                {
                    return;
                }

                _useDifferentStyles = value;
                RaisePropertyChanged("UseDifferentStyles");
                // Listeners re-read EmptytestStyle and the header whenever the flag flips, even
                // though neither backing field changed.
                RaisePropertyChanged("EmptytestStyle");
                RaisePropertyChanged("CliptestStyleHeader");
            }
        }

        public RowStyleViewModel EmptytestStyle
        {
            get { return _emptytestStyle; }
            set
            {
                if (ReferenceEquals(value, _emptytestStyle))
                {
                    return;
                }
                _emptytestStyle = value;
                RaisePropertyChanged("EmptytestStyle");
            }
        }

        public string StyleName
        {
            get { return _styleName; }
            set
            {
                if (value == _styleName)
                {
                    return;
                }
                _styleName = value;
                RaisePropertyChanged("StyleName");
            }
        }

        public ClipTestState StyleState { get; private set; }

        /// <summary>
        /// Both styles start as two separate instances built from the same default style and
        /// preview text.
        /// </summary>
        public ClipStateStyleViewModel(string styleName, string previewText, RowStyle defaultStyle, ClipTestState styleState)
        {
            StyleName = styleName;
            CliptestStyle = new RowStyleViewModel(defaultStyle, previewText);
            UseDifferentStyles = false;
            EmptytestStyle = new RowStyleViewModel(defaultStyle, previewText);
            StyleState = styleState;
        }

        /// <summary>
        /// The empty-test style is returned only when UseDifferentStyles is on and testType is
        /// EmptyTest; with the flag off, an EmptyTest still gets CliptestStyle.
        /// </summary>
        public RowStyleViewModel GetStyle(TestType testType)
        {
            return UseDifferentStyles
                ? testType == TestType.EmptyTest ? EmptytestStyle : CliptestStyle
                : CliptestStyle;
        }

        /// <summary>
        /// A null RowStyle falls back to RowStyle.GetDefaults(). Both instances are updated rather
        /// than replaced, so references already handed out by GetStyle keep pointing at the same
        /// objects.
        /// </summary>
        public void Update(RowStyle cliptestStyle, bool useDifferentStyle, RowStyle emptytestStyle)
        {
            CliptestStyle.Update(cliptestStyle ?? RowStyle.GetDefaults());
            UseDifferentStyles = useDifferentStyle;
            EmptytestStyle.Update(emptytestStyle ?? RowStyle.GetDefaults());
        }
    }
}
