// Written for the build: the request members whose names LEPSNJAccess looks for among the parameters of the
// DRARIVEX procedures (nameof), missing from the first commit.
namespace DORLELIO.Cliptest.Interface.NonJIT
{
    public class InterfaceRequest
    {
        public string ProcessRequest { get; set; }
        public string ProcessStatus { get; set; }
        public string OrderVariant { get; set; }
        public string OrderType { get; set; }
    }
}
