using System.ServiceModel;
using System.Xml.Linq;

namespace DORLELIO.Cliptest.Base.Contracts
{
    /// <summary>
    /// This interface defines the callback contract used with the duplex mode of this component.
    /// </summary>
    public interface ICallBack
    {
        /// <summary>
        /// This operation makes it possible to send data back to the calling client.
        /// </summary>
        /// <param name="data">This parameter contains the data that sould be given back to the client.</param>
        [OperationContract(IsOneWay = true)]
        void SendDataToClient(XElement data);
    }
}
