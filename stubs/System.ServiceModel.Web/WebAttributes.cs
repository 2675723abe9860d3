// Stand-in for the attributes of .NET Framework's System.ServiceModel.Web that the Cliptest contracts use
// (WebGet, WebInvoke). They only describe the REST mapping of an operation; .NET has no WebHttp host.
namespace System.ServiceModel.Web
{
    public enum WebMessageFormat
    {
        Xml,
        Json,
    }

    public enum WebMessageBodyStyle
    {
        Bare,
        Wrapped,
        WrappedRequest,
        WrappedResponse,
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class WebGetAttribute : Attribute
    {
        public string UriTemplate { get; set; }
        public WebMessageFormat ResponseFormat { get; set; }
        public WebMessageFormat RequestFormat { get; set; }
        public WebMessageBodyStyle BodyStyle { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class WebInvokeAttribute : Attribute
    {
        public string UriTemplate { get; set; }
        public string Method { get; set; } = "POST";
        public WebMessageFormat ResponseFormat { get; set; }
        public WebMessageFormat RequestFormat { get; set; }
        public WebMessageBodyStyle BodyStyle { get; set; }
    }
}
