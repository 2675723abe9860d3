namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider;

/// <summary>
/// Texts of the Cliptest provider's capabilities (no resource file in the repository); the
/// configuration type names are the capability class names CreateOrDefault matches on.
/// </summary>
public static class StringsEL
{
    public const string CliptestFinished = "EventCliptestFinished";
    public const string EmptytestFinished = "EventEmptytestFinished";
    public const string ApplicationStarted = "EventApplicationStarted";
    public const string EventClipReceivedDescription = "Raised when a clip is received";
}

public static class Define
{
    public const string FEATURE_PROVIDER_MODULE_ACTION_SHOW_MESSAGE_DESCRIPTION = "Shows a message on the clients of the workplace";
    public const string BASE_SETTINGS_SAVE_CAST_ERROR = "Settings could not be saved (invalid configuration type)";
}

public static class Resources
{
    public const string ActionHideMessage_Action_Description = "Hides the message on the clients of the workplace";
    public const string ActionStartEmptytest_Description = "Starts an emptytest";
    public const string ActionStartEmptytest_Error_WrongConfigType = "Could not save configuration of ActionStartEmptytest (invalid configuration type).";
    public const string ProviderConfiguration_ErrorWhileCasting = "The configuration is not a provider configuration of the Cliptest provider.";
    public const string TestRunningForBoard_Condition_Description = "A test is running for the board";
    public const string XmlDeserialize_ErrorWhileDeserializing = "Error while deserializing {0} from {1}";
}

/// <summary>
/// Root element names of the messages an event hands on.
/// </summary>
public static class ReceiverMessageNodes
{
    public const string ScannerMessage = "ScannerMessage";
    public const string ServerMessage = "ServerMessage";
}
