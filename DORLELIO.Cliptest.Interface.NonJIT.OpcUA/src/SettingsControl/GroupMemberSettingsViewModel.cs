/*
 * Wraps a GroupMemberSettings object for data binding. Update, which the constructor also calls,
 * stores the object and copies its Index and Workplace into bindable properties. Save writes the
 * edited values back into that same stored object and returns it. Property setters raise
 * PropertyChanged only when the value actually changes.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DORLELIO.Cliptest.Interface.NonJIT.OpcUA.SettingsControl
{
    #region namespace alias

    using BaseMisc = DORLELIO.Cliptest.Base.Misc;

    #endregion namespace alias

    public class GroupMemberSettingsViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Kept between Update and Save; Save changes and returns this same instance, not a copy.
        /// </summary>
        private GroupMemberSettings _settings;
        public event PropertyChangedEventHandler? PropertyChanged;

        private void NotifyPropertyChanged([CallerMemberName] string? propertyName = "")
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event EventHandler? SettingsChanged;

        private void NotifySettingsChanged()
        {
            this.SettingsChanged?.Invoke(this, EventArgs.Empty);
        }

        #region Properties

        private int _index = default(int);

        public int Index
        {
            get
            {
                return this._index;
            }
            set
            {
                if (value != this._index)
                {
                    this._index = value;
                    this.NotifyPropertyChanged();
                }
            }
        }

        private string _workplace;

        public string Workplace
        {
            get
            {
                return this._workplace;
            }
            set
            {
                // String != compares contents, so assigning an equal string raises no
                // notification.
                if (value != this._workplace)
                {
                    this._workplace = value;
                    this.NotifyPropertyChanged();
                }
            }
        }

        #endregion Properties

        public GroupMemberSettingsViewModel(GroupMemberSettings? settings)
        {
            this._settings = settings;
            // Update assigns _settings again, so the assignment above is repeated there.
            this.Update(settings);
        }

        /// <summary>
        /// Passing null makes Update's read of Index throw; the exception is logged, and the
        /// properties keep their defaults of 0 and null.
        /// </summary>
        public GroupMemberSettingsViewModel() : this(null)
        {
        }

        public GroupMemberSettings Save()
        {
            this._settings.Index = this.Index;
            this._settings.Workplace = this.Workplace;

            return this._settings;
        }

        public async void Update(GroupMemberSettings? settings)
        {
            try
            {
                // Assigned before the reads, so even if they fail, the stored reference is the new
                // argument.
                this._settings = settings;
                this.Index = this._settings.Index;
                this.Workplace = this._settings.Workplace;
            }
            catch (Exception exc)
            {
                BaseMisc.Logger.Log(LogLevels.Error, exc);
            }
        }
    }
}
