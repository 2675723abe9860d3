/*
 * Declares serializable interface settings whose Setting attributes carry defaults for host, port,
 * simulation flag, send and receive timeouts in milliseconds, and the answer end marker.
 */
using DORLELIO.Library.Settings;
using System;

namespace DORLELIO.Cliptest.Interface.Zallalor
{
	[Serializable]
	public class Settings : SettingsBase
	{
		[Setting("localhost")]
		public string Host { get; set; }

		[Setting(51234)]
		public int Port { get; set; }

		[Setting(false)]
		public bool SimulationEnabled { get; set; }

		[Setting(5000)]
		public int ReceiveTimeoutMs { get; set; }
		
		[Setting(5000)]
		public int SendTimeoutMs { get; set; }
		
		[Setting("</krosy>")]
		public string KrosyAnswerEndIdentifier { get; set; }

		/// <summary>
		/// Repeats each attribute default by hand, so a changed default must be edited both here
		/// and in its Setting attribute.
		/// </summary>
		public static Settings GetDefaults()
		{
			return new Settings
			{
				Host = "localhost",
				Port = 51234,
				SimulationEnabled = false,
				ReceiveTimeoutMs = 5000,
				SendTimeoutMs = 5000,
				KrosyAnswerEndIdentifier = "</krosy>"
			};
		}
	}
}
