using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DORLELIO.Cliptest.Eventing
{
    /// <summary>
    /// Configuration view model base
    /// </summary>
    /// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
    /// <seealso cref="System.ComponentModel.IDataErrorInfo" />
    /// <seealso cref="System.IDisposable" />
    public abstract class ConfigurationViewModelBase : INotifyPropertyChanged, IDataErrorInfo, IDisposable
    {
        #region notify property change

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the property changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected void RaisePropertyChanged([CallerMemberName]string propertyName = "")
        {
            // CallerMemberName fills in the calling property's name. With no subscribers, the null
            // check makes this a no-op.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region IDataErrorInfo implementation
        /// <summary>
        /// Always empty, so no object-level error is ever reported; only per-property messages from
        /// Validate count.
        /// </summary>
        public string Error => string.Empty;

        public string this[string columnName]
        {
            get
            {
                // Binding asks for each property by name. An empty string means the value is
                // valid.
                return this.Validate(columnName);
            }
        }

        protected virtual string Validate(string propertyName)
        {
            return string.Empty;
        }
        #endregion


        #region settings changed
        public event System.EventHandler SettingsChanged;

        protected void NotifySettingsChanged()
        {
            // Raised only when a derived class calls this; PropertyChanged alone never raises it.
            this.SettingsChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        /// <summary>
        /// Dispose(bool disposing) executes in two distinct scenarios. If disposing equals true,
        /// the method has been called directly or indirectly by a user's code. Managed and
        /// unmanaged resources can be disposed. If disposing equals false, the method has been
        /// called by the runtime from inside the finalizer and you should not reference other
        /// objects. Only unmanaged resources can be disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Releases the resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
