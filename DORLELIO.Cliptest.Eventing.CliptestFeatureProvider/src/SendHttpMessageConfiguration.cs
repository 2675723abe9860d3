/*
 * Stores the settings of an action that sends an HTTP request: the target address, user and
 * password, whether credentials go into the URL, GET or POST with a body and content type, and a
 * delay in seconds. SendHttpMessageConfigurationViewModel copies these values to and from its
 * editable properties.
 */
using System;
using DORLELIO.Library.Settings;
using DORLELIO.Cliptest.Eventing.Interfaces;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    public class SendHttpMessageConfiguration :
        SettingsBase, ICapabilityConfiguration
    {
        [SettingAttribute]
        public Guid Id { get; set; }

        [SettingAttribute("")]
        public string Name { get; set; }

        /// <summary>
        /// The default address has no scheme and is handed to HttpService as written.
        /// </summary>
        [SettingAttribute(@"192.168.0.200/io.cgi?DOA2=10")]
        public string Message { get; set; }

        [SettingAttribute("admin")]
        public string User { get; set; }

        [SettingAttribute("password", true)]
        public string Passwd { get; set; }

        [SettingAttribute(false)]
        public bool AppendCredentialsToUrl { get; set; }

        [SettingAttribute(false)]
        public bool UsePostRequest { get; set; }

        [SettingAttribute("")]
        public string Data { get; set; }

        [SettingAttribute("text/plain")]
        public string ContentType { get; set; }

        [SettingAttribute(1)]
        public int SecondsExecutionDelay { get; set; }
        
    }
}
