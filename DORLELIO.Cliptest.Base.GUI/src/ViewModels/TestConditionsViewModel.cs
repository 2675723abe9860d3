/*
 * Wraps one TestReportConditions value as a selectable item, and Name shows the value's enum
 * description through Helper.GetEnumDescription. The two-argument constructor marks the item
 * selected when all of the value's bits are present in setting.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.Base.GUI.ViewModels
{
    public class TestConditionsViewModel : ViewModelBase
    {

        private bool _isSelected;
        private TestReportConditions _value;

        public string Name => Helper.GetEnumDescription(Value);
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (value == _isSelected)
                {
                    return;
                }
                _isSelected = value;
                this.RaisePropertyChanged("IsSelected");

            }
        }

        public TestReportConditions Value
        {
            get => _value;
            set
            {
                if (value == _value)
                {
                    return;
                }
                _value = value;
                this.RaisePropertyChanged("Value");


            }
        }
        public TestConditionsViewModel()
        {
        }

        public TestConditionsViewModel(TestReportConditions value, TestReportConditions setting)
        {
            Value = value;
            // HasFlag requires every bit of value to be set in setting. With setting A|B, value B
            // is selected and value C is not, and a value of zero is always selected.
            IsSelected = setting.HasFlag(value);
        }

    }
}
