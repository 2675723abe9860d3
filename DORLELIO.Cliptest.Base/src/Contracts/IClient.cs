using System.ServiceModel;
using System.Xml.Linq;

namespace DORLELIO.Cliptest.Base.Contracts
{
    /// <summary>
    /// This interfaces defines the contract that all connected clients must support
    /// </summary>
    [ServiceContract(CallbackContract = typeof(ICallBack), SessionMode = SessionMode.Required)]
    public interface IClient
    {
        /// <summary>
        /// This operation is used for subscription of the client by the backend. The result has to be another xmlElement wich contains the received data plus relevant configuration information.
        /// </summary>
        /// <param name="data">This element contains the information necessary for the subscribtion of the client.</param>
        /// <returns>This element contains confirmation data</returns>
        [OperationContract(IsOneWay = false, IsInitiating = true)]
        [FaultContract(typeof(SubscribeFault))]
        XElement Subscribe(XElement data);

        /// <summary>
        /// This operation is used for unsubscribing a client. It is called as soon as the client finishes or it is closed.
        /// </summary>
        [OperationContract(IsOneWay = true, IsTerminating = true)]
        void Unsubscribe();

        /// <summary>
        /// This operation makes it possible for the client to send data to the server. As an answer the servers send back a result.
        /// If during communication with the server and error occures an exception will be thrown that can be handled at client level.
        /// </summary>
        /// <param name="data">This element contains information that shall be processed by the server</param>
        /// <returns>This element contains the acknowledgement data from the server</returns>
        [OperationContract(IsOneWay = false, IsInitiating = false)]
        XElement SendDataToServer(XElement data);
    }
}
