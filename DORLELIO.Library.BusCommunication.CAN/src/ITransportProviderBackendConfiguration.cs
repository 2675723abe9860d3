namespace DORLELIO.Library.BusCommunication.CAN
{
    /// <summary>
    /// The interface for TransportProviderBackend configurations.
    /// </summary>
    public interface ITransportProviderBackendConfiguration
    {
    }
}
