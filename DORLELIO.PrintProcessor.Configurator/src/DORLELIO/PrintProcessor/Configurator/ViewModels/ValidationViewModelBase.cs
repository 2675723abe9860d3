/*
 * Stores validation errors per property name, with each error keyed by an error name, and exposes
 * them through INotifyDataErrorInfo for WPF bindings. Derived view models call AddError and
 * RemoveError as values change, and each real change raises ErrorsChanged for that property. A
 * property key exists only while it holds at least one error, and HasErrors and HasPropertyErrors
 * rely on that.
 */
using Telerik.Windows.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DORLELIO.PrintProcessor.Configurator.ViewModels
{

    public class ValidationViewModelBase : ViewModelBase , INotifyDataErrorInfo
    {

        /// <summary>
        /// The outer key is the property name, the inner key is the error name, and the inner value
        /// is the message returned to bindings.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> _errors;

        #region INotifyDataErrorInfo Members


        public bool HasErrors => _errors.Any();

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        private void RaiseErrorsChanged(string propertyName)
        {
            var handler = ErrorsChanged;
            if (handler != null)
                handler(this, new DataErrorsChangedEventArgs(propertyName));
        }
        #endregion

      

        public ValidationViewModelBase()
        {
            _errors = new Dictionary<string, Dictionary<string, string>>();
        }

        protected void AddError(string propertyName, string errorName, string errorMessage)
        {
            // String.Empty used as the default error is not allowed for property/collection validation
            if (string.IsNullOrEmpty(propertyName))
                return;

            if (!_errors.ContainsKey(propertyName))
                _errors[propertyName] = new Dictionary<string, string>();

            // A duplicate error name is ignored: the first message is kept and no event is raised.
            if (_errors[propertyName].ContainsKey(errorName))
                return;

            _errors[propertyName].Add(errorName, errorMessage);
            RaiseErrorsChanged(propertyName);           
        }

    
        protected void RemoveError(string propertyName, string errorName)
        {
            if (string.IsNullOrEmpty(propertyName))
                return;

            if (!_errors.ContainsKey(propertyName) || !_errors[propertyName].ContainsKey(errorName))
                return;

            _errors[propertyName].Remove(errorName);

            // Removing the empty inner dictionary keeps HasErrors and HasPropertyErrors false once
            // a property has no errors left.
            if (_errors[propertyName].Count == 0)
                _errors.Remove(propertyName);

            RaiseErrorsChanged(propertyName);
        }

        public bool HasPropertyErrors(string propertyName)
        {
            return this._errors.ContainsKey(propertyName);

        }


        public IEnumerable GetErrors(string propertyName)
        {
            // Returns null for an empty name or for a property with no recorded errors.
            if (string.IsNullOrEmpty(propertyName) || !_errors.ContainsKey(propertyName))
                return null;

            return _errors[propertyName].Select(e => e.Value);
        }

        /// <summary>
        /// Unlike GetErrors, this returns an empty list instead of null. An exception thrown here
        /// becomes a one-item list holding its message.
        /// </summary>
        public IEnumerable<string> GetErrorValues(string propertyName)
        {

           
            try
            {
                if (string.IsNullOrEmpty(propertyName) || !_errors.ContainsKey(propertyName))
                    return new List<string>();

                return _errors[propertyName].Select(e => e.Value);
            }
            catch (Exception ex)
            {
                return new List<string> { ex.Message };
            }
            
        }

        /// <summary>
        /// Removes every error at once without raising ErrorsChanged for any property.
        /// </summary>
        public void ClearAllErrors()
        {
            _errors.Clear();
        }
    }
}
