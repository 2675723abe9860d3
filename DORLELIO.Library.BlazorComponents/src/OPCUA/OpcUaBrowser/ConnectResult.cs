namespace DORLELIO.Library.BlazorComponents.OPCUA.OpcUaBrowser
{
    /// <summary>
    /// No property has a default, so ErrorMessage, EndpointUrl and RootNodes may be null.
    /// </summary>
    public class ConnectResult
    {
        public bool IsConnected { get; set; }
        public string ErrorMessage { get; set; }

        public string EndpointUrl { get; set; }

        // Optional: hvis du vil sende root-noder med
        public IEnumerable<NodeViewModel> RootNodes { get; set; }
    }
}
