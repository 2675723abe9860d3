namespace DORLELIO.Library.BusCommunication.CAN.Enums
{
    /// <summary>
    /// This enums specifies the current connection to the CAN-gateway
    /// </summary>
    public enum ConnectionStatus 
    {
        /// <summary>
        /// Member order sets the numeric values; changing it changes the values stored or compared.
        /// </summary>
        Disconnected,
        Connecting,
        WaitForRemoteConnection,
        Connected,
    }
}
