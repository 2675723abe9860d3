using System;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Base.DataTypes.Configs.Service
{
    /// <summary>
    /// A print processor the service may print through (AppConfigService.PrintProcessorMappings).
    /// </summary>
    [Serializable]
    public partial class PrintProcessorMapping
    {
        [Setting]
        public string Name { get; set; }
        [Setting]
        public string ServiceUri { get; set; }
        [Setting]
        public bool Enabled { get; set; }
    }
}
