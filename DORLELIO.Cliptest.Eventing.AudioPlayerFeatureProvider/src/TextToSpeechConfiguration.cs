/*
 * Persisted settings for a text-to-speech capability, identified by a Guid and a name, holding the
 * text to speak and the voice name. Each property is marked as a Setting.
 */
using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Library.Settings;
using System;

namespace DORLELIO.Cliptest.Eventing.AudioPlayerFeatureProvider.Configuration
{
	public class TextToSpeechConfiguration : SettingsBase, ICapabilityConfiguration
	{
		[Setting]
		public Guid Id { get; set; }
		[Setting("", false, null, null, false)]
		public string Name { get; set; }
		[Setting("", false, null, null, false)]
		public string Text { get; set; }
		[Setting("", false, null, null, false)]
		public string Voice { get; set; }
		public TextToSpeechConfiguration()
		{
		}
	}
}
