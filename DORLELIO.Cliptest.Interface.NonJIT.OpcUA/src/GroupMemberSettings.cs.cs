/*
 * Serializable settings object holding a workplace name and an integer index, each marked as a
 * setting.
 */
using DORLELIO.Library.Settings;
using System;

namespace DORLELIO.Cliptest.Interface.NonJIT.OpcUA
{
    [Serializable]
    public class GroupMemberSettings : SettingsBase
    {
        [Setting]
        public string Workplace { get; set; }
        /// <summary>
        /// Starts at zero, while Workplace has no initializer and starts null.
        /// </summary>
        [Setting]
        public int Index { get; set; } = 0;
    }
}
