/*
 * Exposes a sessionless web contract: a GET on info/{input} answers with a bare XML stream, and
 * send takes the raw request body as a stream.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace DORLELIO.Cliptest.Base.Contracts
{
    [ServiceContract(SessionMode = SessionMode.NotAllowed)]
    public interface IWebClient
    {
        [OperationContract]
        [WebGet(UriTemplate = "info/{input}", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        Stream GetInfo(string input);

        /// <summary>
        /// With no Method given, WebInvoke maps this operation to POST.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "send")]
        void SetInfo(Stream input);
    }
}
