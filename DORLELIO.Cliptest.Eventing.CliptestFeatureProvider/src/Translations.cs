namespace Global.Localization;

/// <summary>
/// Log texts the Cliptest provider's configuration view models use.
/// </summary>
public static class Translations
{
    public const string TranslationChangeClipStatusConfigurationNull = "Could not update ChangeClipStatusConfigurationViewModel. configuration is null";
    public const string TranslationHandleScanConfigurationNull = "Could not update HandleScanConfigurationViewModel. configuration is null";
}
