/*
 * Wraps a log message with a display color string picked from its level when it is constructed.
 */
using System;
using System.Windows.Media;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;

namespace DORLELIO.Cliptest.Base.GUI.Helpers
{
	public class ColoredLogMessage:LogMessage
	{
		/// <summary>
		/// Holds the WPF color's string form, an #AARRGGBB hex value such as #FFFF0000 for Error;
		/// it stays settable after construction.
		/// </summary>
		public string Color { get; set; }
		
		public ColoredLogMessage(DateTime timestamp, LogLevels logLevel, string message, string exception) 
			: base(timestamp, logLevel, message, exception)
		{
			// Levels not listed leave Color null.
			switch (logLevel)
			{
				default:
					return;
				case LogLevels.Trace:
					Color = Colors.DarkGray.ToString();
					return;
				case LogLevels.Debug:
					Color = Colors.Blue.ToString();
					return;
				case LogLevels.Info:
					Color = Colors.Green.ToString();
					return;
				// Break here ends the constructor just as return does, since no code follows the
				// switch.
				case LogLevels.Warn:
					Color = Colors.Yellow.ToString();
					break;
				case LogLevels.Error:
					Color = Colors.Red.ToString();
					break;
				case LogLevels.Fatal:
					Color = Colors.DarkRed.ToString();
					break;

			}
		}
	}
}
