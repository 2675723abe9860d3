/*
 * Six operations: get or set settings (fully or license only), and get, set or reset maintenance
 * mode.
 */
namespace DORLELIO.Cliptest.Service.GUI.Enums;

public enum ActionsAfterSubscribe
{
    GetSettings,
    SetSettings,
    SetSettingsLicenseOnly,
    GetServiceMaintainanceMode,
    SetServiceMaintainanceMode,
    ResetServiceMaintainanceMode
}
