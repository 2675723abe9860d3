/*
 * Holds one lazily created Processor shared by the runtime and clients. Subscribe and Unsubscribe
 * go through GetInstance, so either one creates a Processor if none exists.
 */
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Interfaces;

namespace DORLELIO.Cliptest.Service.Runtime;

public static class StaticProcessor
{
    private static Processor _instance = null;

    public static Processor GetInstance()
    {
        return _instance ?? (_instance = new Processor());
    }

    public static void ReleaseInstance(string reason)
    {
        // Clients are shut down before the processor is disposed. Setting _instance to null makes
        // a repeat call do nothing, and the next GetInstance then builds a new Processor.
        if (_instance != null)
        {
            _instance.ShutdownClients(reason);

            _instance.Dispose();

            _instance = null;
        }
    }

    public static ClientProcessor Subscribe(string clientId, ClientType clientType, ISessionProcessor session, out ResultMessage error)
    {
        return GetInstance().Subscribe(clientId, clientType, session, out error);
    }

    public static void Unsubscribe(string clientId, ISessionProcessor session)
    {
        GetInstance().Unsubscribe(clientId, session);
    }
}
