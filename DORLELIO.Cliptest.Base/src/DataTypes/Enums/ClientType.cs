/*
 * Identifies client kinds.
 */
namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

public enum ClientType : int
{
    ViewClient,
    ServiceConfigurator,
    MasterDataManager,
    Master, Web,
    /// <summary>
    /// Every alias here equals ViewClient (0), so ToString on 0 may return any of them.
    /// </summary>
    Client = ViewClient, View = ViewClient, Viewer = ViewClient, Windows = ViewClient, SIGMA = ViewClient, AUTOMATIC_CONTROLLING = ViewClient,
    Browser = Web, Clip = Web,
}
