using System;

namespace DORLELIO.Cliptest.Base.DataTypes.Configs.Service
{
    /// <summary>
    /// A print processor the service may print through (AppConfigService.PrintProcessorMappings).
    /// </summary>
    [Serializable]
    public partial class PrintProcessorMapping
    {
        public string Name { get; set; }
        public string ServiceUri { get; set; }
        public bool Enabled { get; set; }
    }
}
