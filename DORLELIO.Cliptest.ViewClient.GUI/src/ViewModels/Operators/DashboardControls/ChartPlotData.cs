/*
 * Represents one named integer data point of a chart together with the row style used to draw it,
 * notifying bindings whenever any of the three values really changes.
 */
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DashboardControls
{
    public class ChartPlotData : DORLELIO.Cliptest.Base.GUI.ViewModels.ViewModelBase
    {
        private string name;
        private int value;
        private RowStyleViewModel style;

        public string Name
        {
            get => name;
            set
            {
                // Strings compare by content here, so assigning an equal name raises no
                // notification.
                bool raised = value != name;

                if (!raised)
                {
                    return;
                }

                name = value;

                base.RaisePropertyChanged(nameof(Name));

            }
        }
        public int Value
        {
            get => value;
            set
            {
                // The parameter shadows the field, so this.value is needed to reach the stored
                // number; without it the comparison would always be false and the setter would
                // never store anything.
                bool raised = value != this.value;

                if (!raised)
                {
                    return;
                }

                this.value = value;
                base.RaisePropertyChanged(nameof(Value));

            }
        }

        public RowStyleViewModel Style
        {
            get => style;
            set
            {
                bool raised = value != style;

                if (!raised)
                {
                    return;
                }

                style = value;

                base.RaisePropertyChanged(nameof(Style));

            }
        }
    }
}
