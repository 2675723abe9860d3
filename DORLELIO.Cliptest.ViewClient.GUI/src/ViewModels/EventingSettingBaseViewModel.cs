namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    using System.Runtime.CompilerServices;

    using DORLELIO.Cliptest.Base.DataTypes.Enums;
    using DORLELIO.Cliptest.Base.GUI.ViewModels;
    using DORLELIO.Cliptest.Base.Misc;

    /// <summary>
    /// Defines the <see cref="EventingSettingBaseViewModel" />
    /// </summary>
    public class EventingSettingBaseViewModel : ViewModelBase
    {
        /// <summary>
        /// Defines the isEnabled
        /// </summary>
        private bool isEnabled;

        /// <summary>
        /// Defines the name
        /// </summary>
        private string name;

        /// <summary>
        /// Defines the result
        /// </summary>
        private EventingTestResult result;

        /// <summary>
        /// Defines the status
        /// </summary>
        private EventingTestStatus status;

        /// <summary>
        /// Defines the type
        /// </summary>
        private EventingTestType type;

        /// <summary>
        /// Initializes a new instance of the <see cref="EventingSettingBaseViewModel"/> class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EventingSettingBaseViewModel()
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsEnabled
        /// </summary>
        public bool IsEnabled
        {
            // The getters and setters keep NoInlining so each accessor stays a separate method
            // call.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isEnabled;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Setting the same value again is a no-op, so bound views get no PropertyChanged
                // event and no redundant refresh.
                if (value != isEnabled)
                {
                    isEnabled = value;
                    // The field is assigned before the notification, so handlers reading IsEnabled
                    // see the new value.
                    RaisePropertyChanged(nameof(IsEnabled));
                }
            }
        }

        /// <summary>
        /// Gets or sets the Name
        /// </summary>
        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return name;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // This is an ordinal string comparison, so a change only in letter case still
                // counts as a change and raises a notification. Null and empty are treated as
                // different values.
                if (value != name)
                {
                    name = value;
                    // The event carries the property name through nameof, so renaming the property
                    // keeps the binding name in step.
                    RaisePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// Gets or sets the Result
        /// </summary>
        public EventingTestResult Result
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return result;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Enum values are compared by their underlying number, so two names that share a
                // number are not seen as a change.
                if (value != result)
                {
                    result = value;
                    RaisePropertyChanged(nameof(Result));
                }
            }
        }

        /// <summary>
        /// Gets or sets the Status
        /// </summary>
        public EventingTestStatus Status
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return status;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The status is raised only on a real change, which keeps a repeated status report
                // from flooding the view.
                if (value != status)
                {
                    status = value;
                    RaisePropertyChanged(nameof(Status));
                }
            }
        }

        /// <summary>
        /// Gets or sets the Type
        /// </summary>
        public EventingTestType Type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return type;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The event fires only after the field is stored, matching the other properties of
                // this class.
                if (value != type)
                {
                    type = value;
                    RaisePropertyChanged(nameof(Type));
                }
            }
        }
    }
}
