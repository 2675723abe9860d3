using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;

namespace DORLELIO.Cliptest.Service.Runtime;

/// <summary>
/// Hidden log texts of the protected build, by index: a placeholder.
/// </summary>
internal static class LogTexts
{
    public static string Get(int index) => $"HiddenString#{index}";
}

/// <summary>
/// Texts of the master data processor's messages.
/// </summary>
internal static class LocalizableResources
{
    public static class Res
    {
        public const string Message_ConfigurationNotFound = "Configuration not found";
        public const string Message_DataExchangeMessageMissing = "Message missing";
        public const string Message_LoadBackendsError = "Backends could not be loaded: ";
        public const string Message_ModuleNotFound = "Module not found";
        public const string Message_OperationFailed = "Operation failed";
    }
}

/// <summary>
/// Which clients a scanner message is meant for.
/// </summary>
internal static class ScannerMessageExtensions
{
    /// <summary>
    /// The scan carries the prefix (address stamp) of the mapping.
    /// </summary>
    public static bool IsMatchingClientAddress(this ScannerMessage message, ScannerAddressStampMapping mapping)
        => !string.IsNullOrEmpty(mapping?.Prefix) && message.Prefix == mapping.Prefix;

    /// <summary>
    /// The scan comes from the scanner the client has configured.
    /// </summary>
    public static bool IsMatchingScannerId(this ScannerMessage message, ClientProcessor client)
        => client?.ClientSettings?.Scanners?.Any(s => s.Name == message.Workplace) == true || client?.Workplace == message.Workplace;
}
