using DORLELIO.Cliptest.Base.DataTypes.Messages;

namespace DORLELIO.Cliptest.Base.Events
{
    /// <summary>
    /// The service status requested by an eventing action.
    /// </summary>
    public class ServiceStatusChangedEventArgs : EventArgs
    {
        public ServiceStatusMessage ServiceStatus { get; set; }
    }
}
