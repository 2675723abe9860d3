/*
 * Wraps one PrintDataNodeSetting for editing through bindings. The constructor copies its three
 * strings into change-notifying properties, and ToSetting builds a new setting from the current
 * values. Edits therefore reach the settings only when ToSetting is called and its result is
 * stored.
 */
using DORLELIO.Cliptest.Base.GUI.ViewModels;

namespace DORLELIO.Cliptest.Interface.AlbeRel.SettingsControl
{
    public class PrintDataViewModel : ViewModelBase
    {
        private string _bookmark;
        private string _value;
        private string _testData;

        public string Bookmark
        {
            get
            {
                return _bookmark;
            }
            set
            {
                // The equality check skips the change notification when the same string is
                // assigned again.
                if (value != _bookmark)
                {
                    _bookmark = value;
                    RaisePropertyChanged(nameof(Bookmark));
                }
            }
        }

        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                if (value != _value)
                {
                    _value = value;
                    RaisePropertyChanged(nameof(Value));
                }
            }
        }

        public string TestData
        {
            get
            {
                return _testData;
            }
            set
            {
                if (value != _testData)
                {
                    _testData = value;
                    RaisePropertyChanged(nameof(TestData));
                }
            }
        }

        public PrintDataViewModel(PrintDataNodeSetting setting)
        {
            Bookmark = setting.Bookmark;
            Value = setting.Value;
            TestData = setting.TestData;
        }

        /// <summary>
        /// Returns a new object on each call; the setting passed to the constructor is never
        /// modified.
        /// </summary>
        public PrintDataNodeSetting ToSetting()
        {
            return new PrintDataNodeSetting()
            {
                Bookmark = Bookmark,
                Value = Value,
                TestData = TestData
            };
        }
    }
}
