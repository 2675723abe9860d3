/*
 * Defines numeric result codes. The first twenty-five members carry distinct values from 0 to 24.
 * Every member after them is an alias set to one of those, so it adds no new value and follows any
 * renumbering of its target.
 */
namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

/// <summary>
/// Values are implicit from zero, and NoError is zero and the default. Adding a code anywhere but
/// the end renumbers every later code; MasterDataBackup_DatabaseNotEmpty is 24.
/// </summary>
public enum ErrorCode : int
{
    NoError,
    ClientSettingsClientIdNotFound,
    SubscribeGeneralError,
    SubscribeNoMoreClientLicenses,
    SubscribeLicenseError,
    SubscribeClientWithSameId,
    SubscribeServiceNotInitialized,
    SubscribeBadClientSettings,
    ClientSettingsGet,
    ClientSettings_SetClientIdInvalid,
    ClientSettings_SetDatabaseError,
    ClientSettings_SetMultipleClientsConnected,
    ClientSettings_ImportClientIdNotExist,
    ClientSettings_ImportClientIdEmpty,
    ClientSettingsDelete,
    General_InputInvalid,
    General_InputWrongProcessAction,
    /// <summary>
    /// Value 17. More aliases map here than to any other code, so distinct names such as
    /// DevicesNotFound or CanceledDueToTimeout cannot be told apart once cast to int.
    /// </summary>
    General_Exception,
    InitBoard_TestRunning,
    InitBoard_NoClipsChanged,
    InitBoard_BoardNotFound,
    MasterDataBackup_OtherClientsConnected,
    MasterDataBackup_InvalidDirectory,
    MasterDataBackup_NoBackupAvailable,
    MasterDataBackup_DatabaseNotEmpty,
    // Names of the same errors used by callers of other versions
    Undefined = NoError, GeneralError = General_Exception, UnknownError = General_Exception, Unknown_error = General_Exception, ArgumentIsNull = General_InputInvalid, InputNull = General_InputInvalid, Invalid_input = General_InputInvalid, INVALID_MESSAGE_CONTENT = General_InputInvalid,
    /// <summary>
    /// An alias has the same value as its target, so a switch can use only one of them as a case
    /// label. A second case with the same value does not compile.
    /// </summary>
    InvalidProcessAction = General_InputWrongProcessAction, Invalid_process_action = General_InputWrongProcessAction, SERVICE_SUBSCRIBE_ACTION_WRONG = General_InputWrongProcessAction, DATAPROCESSREQUESTPROCESSING = General_Exception, ProcessRequestFailed = General_Exception,
    /// <summary>
    /// ToString on a value that has aliases may return any of its names, so compare enum values
    /// rather than formatted text.
    /// </summary>
    ClientIdNotFound = ClientSettingsClientIdNotFound, ClientSettingsNotFound = ClientSettingsClientIdNotFound, Settings_not_found_in_db = ClientSettingsClientIdNotFound, ClientSettingsAlreadyExist = SubscribeClientWithSameId, Settings_already_exist_in_db = SubscribeClientWithSameId, IdAlreadyExist = SubscribeClientWithSameId,
    BoardNotFound = InitBoard_BoardNotFound, NotInitialized = SubscribeServiceNotInitialized, NotLicensed = SubscribeLicenseError, LicenseCountExceeded = SubscribeNoMoreClientLicenses, ConfigError = SubscribeBadClientSettings, SetupFailed = SubscribeBadClientSettings,
    MASTERDATA_ACCESS_FAILED = General_Exception, MISSING_MASTERDATA = General_Exception, DevicesNotFound = General_Exception, NOCONNECTTOPRINTER = General_Exception,
    // names in the replies of the print processor (058/061)
    Success = NoError, Unknown = General_Exception, CanceledDueToTimeout = General_Exception, ContainsNoPages = General_Exception, PrintProcessorNotInstalled = General_Exception,
}
