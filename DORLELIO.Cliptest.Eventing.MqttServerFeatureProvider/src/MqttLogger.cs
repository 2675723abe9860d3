/*
 * Adapts MQTTnet's logger interface to the Cliptest Logger, so the broker's entries go to the log
 * file prefixed with "Mqtt -" and their source.
 */
using System;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using MQTTnet.Diagnostics.Logger;

namespace DORLELIO.Cliptest.Eventing.MqttServerFeatureProvider
{
    /// <summary>
    /// Writes the broker's own log to the Cliptest log file.
    /// </summary>
    public class MqttLogger : IMqttNetLogger
    {
        /// <summary>
        /// Returning true lets every entry, verbose ones included, reach Publish.
        /// </summary>
        public bool IsEnabled => true;

        public void Publish(MqttNetLogLevel logLevel, string source, string message, object[] parameters, Exception exception)
        {
            // Error, Warning and Info map one to one, and any other level, such as Verbose, is
            // logged as Trace.
            var level = logLevel switch
            {
                MqttNetLogLevel.Error => LogLevels.Error,
                MqttNetLogLevel.Warning => LogLevels.Warn,
                MqttNetLogLevel.Info => LogLevels.Info,
                _ => LogLevels.Trace
            };
            // string.Format runs only when parameters exist. The exception is appended as text,
            // which is empty when there is none.
            Logger.Log(level, $"Mqtt - {source} - {(parameters?.Length > 0 ? string.Format(message, parameters) : message)} {exception}", LogDestination.LogFile);
        }
    }
}
