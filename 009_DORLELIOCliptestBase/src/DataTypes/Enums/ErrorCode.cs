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
    General_Exception,
    InitBoard_TestRunning,
    InitBoard_NoClipsChanged,
    InitBoard_BoardNotFound,
    MasterDataBackup_OtherClientsConnected,
    MasterDataBackup_InvalidDirectory,
    MasterDataBackup_NoBackupAvailable,
    MasterDataBackup_DatabaseNotEmpty,
}
