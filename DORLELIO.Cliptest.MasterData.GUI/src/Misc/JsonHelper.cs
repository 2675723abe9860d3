using Newtonsoft.Json;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    /// <summary>JSON settings of the board export and import (a board with its clips).</summary>
    public static class JsonHelper
    {
        public static JsonSerializerSettings JsonSerializerSettings { get; } = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        public static JsonSerializerSettings JsonDeserializerSettings { get; } = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };
    }
}
