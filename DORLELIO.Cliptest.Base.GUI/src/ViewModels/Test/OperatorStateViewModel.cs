/*
 * View model for the operator's view of a running test: start time, timeout, elapsed and remaining
 * time, and status. Each property raises PropertyChanged only when its value changes. Setting a
 * nonzero RemainingTime also sets ElapsedTime to Timeout minus that remainder, so Timeout must be
 * set first for the result to be right. The parameterless constructor serves the designer, and
 * runtime code uses the bool constructor.
 */
using System;
using System.ComponentModel;

namespace DORLELIO.Cliptest.Base.GUI.ViewModels.Test
{
    public class OperatorStateViewModel : ViewModelBase
    {
        private DateTime _startTime;
        private TimeSpan _timeout;
        private TimeSpan _elapsedTime;
        private TimeSpan _remainingTime;
        private DataTypes.Enums.TestStatus _testState;
        
        public DateTime StartTime
        {
            get => _startTime;
            set
            {
                if (value == _startTime) return;
                _startTime = value;
                RaisePropertyChanged(nameof(StartTime));
            }
        }

        public TimeSpan Timeout
        {
            get => _timeout;
            set
            {
                if (value == _timeout) return;
                _timeout = value;
                RaisePropertyChanged(nameof(Timeout));
            }
        }
        
        public TimeSpan ElapsedTime
        {
            get => _elapsedTime;
            set
            {
                if (value == _elapsedTime) return;
                _elapsedTime = value;
                RaisePropertyChanged(nameof(ElapsedTime));
            }
        }

        public TimeSpan RemainingTime
        {
            get => _remainingTime;
            set
            {
                if (value == _remainingTime) return;
                _remainingTime = value;
                // Zero leaves ElapsedTime untouched. For example, a Timeout of 60 s and a
                // RemainingTime of 30 s give an ElapsedTime of 30 s.
                if (_remainingTime!=TimeSpan.Zero)
                    ElapsedTime = Timeout-_remainingTime;
                RaisePropertyChanged(nameof(RemainingTime));
            }
        }

        public DataTypes.Enums.TestStatus TestState
        {
            get => _testState;
            set
            {
                if (value == _testState) return;
                _testState = value;
                RaisePropertyChanged(nameof(TestState));
            }
        }
        
        public OperatorStateViewModel()
        {
            // Outside design mode this constructor throws, so it only serves XAML previews.
            if (!DesignerProperties.GetIsInDesignMode(new() ))
                throw new Exception(
                    $"[{GetType()}] this constructor is only for design time");
            
            // Timeout goes before RemainingTime so the derived ElapsedTime is 30 s rather than -30
            // s.
            Timeout = TimeSpan.FromSeconds(60);
            RemainingTime = TimeSpan.FromSeconds(30);
            StartTime = DateTime.UtcNow;
            TestState = DataTypes.Enums.TestStatus.Created;

        }
        
        public OperatorStateViewModel(bool init)
        {
            // Starts Idle with zero remaining time and timeout; the zero RemainingTime does not
            // touch ElapsedTime.
            TestState = DataTypes.Enums.TestStatus.Idle;
            RemainingTime = TimeSpan.Zero;
            Timeout = TimeSpan.Zero;
        }

        /// <summary>
        /// Returns to the same Idle, zero-time state as the bool constructor. ElapsedTime keeps its
        /// last value because a zero RemainingTime skips that update.
        /// </summary>
        public void AbortTest()
        {
            TestState = DataTypes.Enums.TestStatus.Idle;
            RemainingTime = TimeSpan.Zero;
            Timeout = TimeSpan.Zero;
        }
    }
}
