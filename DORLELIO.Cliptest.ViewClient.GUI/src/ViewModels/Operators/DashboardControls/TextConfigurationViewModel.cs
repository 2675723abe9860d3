/*
 * Holds the state of a text dashboard control: its text, foreground and background colors, a
 * static-background flag, and counter context, test type and test result values. Each property
 * setter returns early when the new value equals the stored one, so PropertyChanged is raised only
 * on real changes. Save packs the current values and a given id into a TextControlSettings and
 * writes the colors as strings. Update reverses this and parses the color strings back, falling
 * back to White and Black.
 */
using System;
using Telerik.Windows.Controls;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels;
using System.Windows.Media;
using System.Runtime.CompilerServices;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DashboardControls
{
    /// <summary>
    ///  Kind of view model for TextConfigControl.
    /// </summary>
    public partial class TextConfigurationViewModel : DockConfigurationViewModelBase
    {
        #region Private members

        /// <summary>
        /// Backing fields for the properties below, which all assignments in this class go through
        /// so that change notification is raised.
        /// </summary>
        private string text;
        /// <summary>
        /// Holds a Color value, not a brush object, and BackgroundBrush stores and returns it
        /// directly.
        /// </summary>
        private Color bgBrushColor;
        private Color fgBrushColor;
        private bool useStaticBackgroundColor;
        private CounterType counterType;
        private EventingTestType testType;
        private EventingTestResult testResult;
        #endregion

        #region Public properties

        public string Text
        {
            get
            {
                return text;
            }

            set
            {
                // C# string equality compares by value, so setting the same text, or null when the
                // text is already null, raises no notification.
                if (value == text)
                {
                    return;
                }

                text = value;
                RaisePropertyChanged(nameof(Text));
            }
        }

        public Color BackgroundBrush
        {
            get
            {
                return bgBrushColor;
            }

            set
            {
                // Color equality compares the channel values, so a change in alpha alone still
                // counts as a change.
                if (bgBrushColor == value)
                {
                    return;
                }

                bgBrushColor = value;
                RaisePropertyChanged(nameof(BackgroundBrush));
            }
        }

        public Color ForegroundBrush
        {
            get
            {
                return fgBrushColor;
            }

            set
            {
                if (fgBrushColor == value)
                {
                    return;
                }

                fgBrushColor = value;
                RaisePropertyChanged(nameof(ForegroundBrush));
            }
        }

        public bool UseStaticBackgroundColor
        {
            get
            {
                return useStaticBackgroundColor;
            }

            set
            {
                if (value == useStaticBackgroundColor)
                {
                    return;
                }

                useStaticBackgroundColor = value;
                RaisePropertyChanged(nameof(UseStaticBackgroundColor));
            }
        }

        public CounterType CounterContextType
        {
            get
            {
                return counterType;
            }

            set
            {
                if (value == counterType)
                {
                    return;
                }

                counterType = value;
                RaisePropertyChanged(nameof(CounterContextType));
            }
        }

        public EventingTestType CounterTestType
        {
            get
            {
                return testType;
            }

            set
            {
                if (value == this.testType)
                {
                    return;
                }

                testType = value;
                RaisePropertyChanged(nameof(CounterTestType));
            }
        }

        public EventingTestResult CounterTestResult
        {
            get
            {
                return testResult;
            }

            set
            {
                if (value == testResult)
                {
                    return;
                }

                testResult = value;
                RaisePropertyChanged(nameof(CounterTestResult));
            }
        }
        #endregion

        #region Public methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TextControlSettings Save(Guid id)
        {
            // Type comes from the base class. Colors are written with Color.ToString, which gives
            // a hex form such as #FFFFFFFF for white that ColorConverter in Update can parse back.
            return new TextControlSettings(Type, Text, BackgroundBrush.ToString(), ForegroundBrush.ToString())
            {
                Id = id,
                UseStaticBackgroundColor = this.UseStaticBackgroundColor,
                CounterType = CounterContextType,
                TestResult = this.CounterTestResult,
                TestType = this.CounterTestType
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(TextControlSettings configuration)
        {
            // A null configuration is logged as an error and ignored, and every property keeps its
            // previous value.
            if (configuration == null)
            {
                Logger.Log(LogLevels.Error, @"configuration cannot be null.", LogDestination.All);
                return;
            }

            // Values are assigned through the properties, so only those that differ from the
            // current ones raise PropertyChanged.
            Text = configuration.Text;
            Type = configuration.ControlType;
            // A null or empty Background falls back to White. Otherwise the string is parsed as a
            // color name or hex value, so "#FF0000FF" becomes opaque blue. ConvertFromString
            // throws for text it cannot parse, and that exception leaves Update after Text and
            // Type have already changed.
            BackgroundBrush = (Color)ColorConverter.ConvertFromString(string.IsNullOrEmpty(configuration.Background) ? @"White" : configuration.Background);
            // Foreground follows the same rule, with Black as the fallback.
            ForegroundBrush = (Color)ColorConverter.ConvertFromString(string.IsNullOrEmpty(configuration.Foreground) ? @"Black" : configuration.Foreground);
            this.UseStaticBackgroundColor = configuration.UseStaticBackgroundColor;
            CounterContextType = configuration.CounterType;
            this.CounterTestResult = configuration.TestResult;
            this.CounterTestType = configuration.TestType;
        }

        #endregion
    }
}
