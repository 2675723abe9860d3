// Written for the build: the array element of MESReportExternalMaterialArray, missing beside ReportData, ReportFailure
// and ReportMaterial; nothing in the plug-in fills one.
namespace BECWCFServiceDLL
{
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class ReportExternalMaterial
    {
    }
}
