using DORLELIO.Cliptest.Base.DataTypes.Messages;

namespace DORLELIO.Cliptest.Base.Misc
{
    public static partial class Helper
    {
        /// <summary>
        /// Replaces each "[Key]" of the service status details (e.g. "[ServiceUptime]") in the text by the detail's value
        /// (eventing: OPC UA server tags).
        /// </summary>
        public static string ReplaceStatusDetailKeys(string text, ServiceStatusMessage serviceStatus)
        {
            if (string.IsNullOrEmpty(text) || serviceStatus?.StatusMessages == null)
                return text;
            foreach (var detail in serviceStatus.StatusMessages.SelectMany(m => m.StatusDetails))
                text = text.Replace($"[{detail.Key}]", detail.Value);
            return text;
        }
    }
}
