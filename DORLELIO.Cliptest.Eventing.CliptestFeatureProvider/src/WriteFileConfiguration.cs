/*
 * Stores the settings of a write-file capability: a template path, a target folder, a file-name
 * pattern with bracketed placeholder tokens, a data pattern, an append flag, and limits on file
 * size in kilobytes and on file count per folder.
 */
using System;
using DORLELIO.Library.Settings;
using DORLELIO.Cliptest.Eventing.Interfaces;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    public class WriteFileConfiguration :
        SettingsBase, ICapabilityConfiguration
    {
        [SettingAttribute]
        public Guid Id { get; set; }

        [SettingAttribute("")]
        public string Name { get; set; }

        [SettingAttribute("")]
        public string TemplatePath { get; set; }

        [SettingAttribute("C:/Temp")]
        public string Path { get; set; }

        /// <summary>
        /// The bracketed tokens are kept as plain text here; nothing in this class expands them.
        /// </summary>
        [SettingAttribute("EventingWriteFile_[CtYear][CtMonth][CtDay][CtHour][CtMinute][CtSecond].txt")]
        public string FilenamePattern { get; set; }

        [SettingAttribute("")]
        public string DataPattern { get; set; }

        [SettingAttribute(false)]
        public bool AppendToExistingFile { get; set; }

        [SettingAttribute(512)]
        public int MaxFileSizeKiloBytes { get; set; }
        
        [SettingAttribute(5000)]
        public int MaxFilesInFolder { get; set; }
    }
}
