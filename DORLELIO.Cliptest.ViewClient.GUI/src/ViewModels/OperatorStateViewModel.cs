/*
 * Holds the timing and status of a test for display: start time, timeout, remaining and elapsed
 * time, and a TestStatus. Setting RemainingTime derives ElapsedTime from the current Timeout, so
 * Timeout must be set first for the result to be right. The bool constructor and AbortTest both
 * put the object into a cancelled state with zero remaining time and zero timeout.
 */
using System;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using System.ComponentModel;
using System.Windows;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public class OperatorStateViewModel : ViewModelBase
    {
        #region Properties
        #region StartTime

        private DateTime _startTime;

        public DateTime StartTime
        {
            get { return _startTime; }
            set
            {
                if (value == _startTime)
                    return;

                _startTime = value;
                RaisePropertyChanged(nameof(StartTime));
            }
        }

        #endregion

        #region Timeout

        private TimeSpan _timeout;

        public TimeSpan Timeout
        {
            get { return _timeout; }
            set
            {
                if (value == _timeout)
                    return;

                _timeout = value;
                RaisePropertyChanged(nameof(Timeout));
            }
        }

        #endregion
        #region ElapsedTime

        private TimeSpan _elapsedTime;

        public TimeSpan ElapsedTime
        {
            get { return _elapsedTime; }
            set
            {
                if (value == _elapsedTime)
                    return;

                _elapsedTime = value;
                RaisePropertyChanged(nameof(ElapsedTime));
            }
        }

        #endregion

        #region RemainingTime

        private TimeSpan _remainingTime;

        public TimeSpan RemainingTime
        {
            get { return _remainingTime; }
            set
            {
                if (value == _remainingTime)
                    return;

                _remainingTime = value;
                // Example: Timeout 60 s and RemainingTime 30 s give ElapsedTime 30 s. A zero
                // remaining time leaves ElapsedTime at its last value. ElapsedTime's notification
                // is raised before RemainingTime's.
                if (_remainingTime != TimeSpan.Zero)
                    ElapsedTime = Timeout - _remainingTime;
                RaisePropertyChanged(nameof(RemainingTime));
            }
        }

        #endregion



        #region TestState

        private TestStatus _testState;

        public TestStatus TestState
        {
            get { return _testState; }
            set
            {
                if (value == _testState)
                    return;

                _testState = value;
                RaisePropertyChanged(nameof(TestState));
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// At run time this throws before any field is set. In design mode, setting Timeout before
        /// RemainingTime yields an ElapsedTime of 30 s.
        /// </summary>
        public OperatorStateViewModel()
        {
            if (!DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                throw new Exception($"[{GetType()}] this constructor is only for design time");

            Timeout = TimeSpan.FromSeconds(60);
            RemainingTime = TimeSpan.FromSeconds(30);
            StartTime = DateTime.UtcNow;
            TestState = TestStatus.Performing;
        }

        /// <summary>
        /// Since RemainingTime is zero, ElapsedTime keeps its default of zero, and StartTime stays
        /// at default(DateTime).
        /// </summary>
        public OperatorStateViewModel(bool init)
        {
            TestState = TestStatus.Canceled;
            RemainingTime = TimeSpan.Zero;
            Timeout = TimeSpan.Zero;
        }

        /// <summary>
        /// StartTime and ElapsedTime are not reset. Setting RemainingTime to zero skips the
        /// derivation, so ElapsedTime keeps the last value computed before the abort.
        /// </summary>
        public void AbortTest()
        {
            TestState = TestStatus.Canceled;
            RemainingTime = TimeSpan.Zero;
            Timeout = TimeSpan.Zero;
        }
    }
}
