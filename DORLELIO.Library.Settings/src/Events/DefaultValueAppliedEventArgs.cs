/*
 * Event data naming the property and class that received a default value, with that value as text
 * and an optional related exception.
 */
using System;

namespace DORLELIO.Library.Settings.Events
{
    public class DefaultValueAppliedEventArgs : EventArgs
    {
        public DefaultValueAppliedEventArgs(string propertyName,
            string className,
            string defaultValue,
            Exception innerException)
        {
            this.PropertyName = propertyName;
            this.ClassName = className;
            this.DefaultValue = defaultValue;
            this.InnerException = innerException;
        }

        public string PropertyName { get; private set; }

        public string ClassName { get; private set; }

        /// <summary>
        /// DefaultValue and InnerException stay settable after construction, unlike the two name
        /// properties.
        /// </summary>
        public string DefaultValue { get; set; }

        public Exception InnerException { get; set; }
    }
}
