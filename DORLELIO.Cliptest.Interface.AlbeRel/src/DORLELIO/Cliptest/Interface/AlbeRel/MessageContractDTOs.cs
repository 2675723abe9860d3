using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;
using System.ServiceModel;

namespace BECWCFServiceDLL
{
#if false // shorter copy of AlbeRel/MES/Reference.cs's request (no XMLdata), which is built
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DebuggerStepThrough]
    [MessageContractAttribute(WrapperName = "MESQueryMachineStatusXML", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class MESQueryMachineStatusXMLRequest
    {
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)] public string IdProductionLine;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)] public string IdProductionCapacity;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)] public int IdProcessInLocation;
        public MESQueryMachineStatusXMLRequest() { }
        public MESQueryMachineStatusXMLRequest(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation) { this.IdProductionLine = IdProductionLine; this.IdProductionCapacity = IdProductionCapacity; this.IdProcessInLocation = IdProcessInLocation; }
    }

#endif
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DebuggerStepThrough]
    [MessageContractAttribute(WrapperName = "MESQueryMachineStatusXMLResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class MESQueryMachineStatusXMLResponse
    {
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)] public int MESQueryMachineStatusXMLResult;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)] public string XMLdata;
        public MESQueryMachineStatusXMLResponse() { }
        public MESQueryMachineStatusXMLResponse(int MESQueryMachineStatusXMLResult, string XMLdata) { this.MESQueryMachineStatusXMLResult = MESQueryMachineStatusXMLResult; this.XMLdata = XMLdata; }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DebuggerStepThrough]
    [MessageContractAttribute(WrapperName = "MESMoveFromCarrier", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class MESMoveFromCarrierRequest
    {
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)] public string IdProductionLine;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)] public string IdProductionCapacity;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)] public int IdProcessInLocation;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 3)] public string SerialNumber;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 4)] public string CarrierNumber;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 5)] public int PosInCarrier;
        public MESMoveFromCarrierRequest() { }
        public MESMoveFromCarrierRequest(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, string SerialNumber, string CarrierNumber, int PosInCarrier) { this.IdProductionLine = IdProductionLine; this.IdProductionCapacity = IdProductionCapacity; this.IdProcessInLocation = IdProcessInLocation; this.SerialNumber = SerialNumber; this.CarrierNumber = CarrierNumber; this.PosInCarrier = PosInCarrier; }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DebuggerStepThrough]
    [MessageContractAttribute(WrapperName = "MESMoveFromCarrierResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class MESMoveFromCarrierResponse
    {
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)] public int MESMoveFromCarrierResult;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)] public int PosInCarrier;
        public MESMoveFromCarrierResponse() { }
        public MESMoveFromCarrierResponse(int MESMoveFromCarrierResult, int PosInCarrier) { this.MESMoveFromCarrierResult = MESMoveFromCarrierResult; this.PosInCarrier = PosInCarrier; }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DebuggerStepThrough]
    [MessageContractAttribute(WrapperName = "MESGenerateSerialXML", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class MESGenerateSerialXMLRequest
    {
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)] public string IdProductionLine;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)] public string IdProductionCapacity;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)] public int IdProcessInLocation;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 3)] public string SerialNumber;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 4)] public string XMLdata;
        public MESGenerateSerialXMLRequest() { }
        public MESGenerateSerialXMLRequest(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, string SerialNumber, string XMLdata) { this.IdProductionLine = IdProductionLine; this.IdProductionCapacity = IdProductionCapacity; this.IdProcessInLocation = IdProcessInLocation; this.SerialNumber = SerialNumber; this.XMLdata = XMLdata; }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DebuggerStepThrough]
    [MessageContractAttribute(WrapperName = "MESGenerateSerialXMLResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class MESGenerateSerialXMLResponse
    {
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)] public int MESGenerateSerialXMLResult;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)] public string SerialNumber;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)] public string XMLdata;
        public MESGenerateSerialXMLResponse() { }
        public MESGenerateSerialXMLResponse(int MESGenerateSerialXMLResult, string SerialNumber, string XMLdata) { this.MESGenerateSerialXMLResult = MESGenerateSerialXMLResult; this.SerialNumber = SerialNumber; this.XMLdata = XMLdata; }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DebuggerStepThrough]
    [MessageContractAttribute(WrapperName = "MESQueryDataXML", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class MESQueryDataXMLRequest
    {
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)] public string IdProductionLine;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)] public string IdProductionCapacity;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)] public int IdProcessInLocation;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 3)] public string SerialNumber;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 4)] public string IDProcessData;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 5)] public string XMLdata;
        public MESQueryDataXMLRequest() { }
        public MESQueryDataXMLRequest(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, string SerialNumber, string IDProcessData, string XMLdata) { this.IdProductionLine = IdProductionLine; this.IdProductionCapacity = IdProductionCapacity; this.IdProcessInLocation = IdProcessInLocation; this.SerialNumber = SerialNumber; this.IDProcessData = IDProcessData; this.XMLdata = XMLdata; }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DebuggerStepThrough]
    [MessageContractAttribute(WrapperName = "MESQueryDataXMLResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class MESQueryDataXMLResponse
    {
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)] public int MESQueryDataXMLResult;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)] public string XMLdata;
        public MESQueryDataXMLResponse() { }
        public MESQueryDataXMLResponse(int MESQueryDataXMLResult, string XMLdata) { this.MESQueryDataXMLResult = MESQueryDataXMLResult; this.XMLdata = XMLdata; }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DebuggerStepThrough]
    [MessageContractAttribute(WrapperName = "MESReportExternalMaterialCreate", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class MESReportExternalMaterialCreateRequest
    {
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)] public string IdProductionLine;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)] public string IdProductionCapacity;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)] public int IdBuffer;
        public MESReportExternalMaterialCreateRequest() { }
        public MESReportExternalMaterialCreateRequest(string IdProductionLine, string IdProductionCapacity, int IdBuffer) { this.IdProductionLine = IdProductionLine; this.IdProductionCapacity = IdProductionCapacity; this.IdBuffer = IdBuffer; }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DebuggerStepThrough]
    [MessageContractAttribute(WrapperName = "MESReportExternalMaterialCreateResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class MESReportExternalMaterialCreateResponse
    {
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)] public int MESReportExternalMaterialCreateResult;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)] public int IdBuffer;
        public MESReportExternalMaterialCreateResponse() { }
        public MESReportExternalMaterialCreateResponse(int MESReportExternalMaterialCreateResult, int IdBuffer) { this.MESReportExternalMaterialCreateResult = MESReportExternalMaterialCreateResult; this.IdBuffer = IdBuffer; }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DebuggerStepThrough]
    [MessageContractAttribute(WrapperName = "MESReportExternalMaterialAdd", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class MESReportExternalMaterialAddRequest
    {
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)] public int IdBuffer;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)] public string SerialNumber;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)] public int IdProcessInLocation;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 3)] public int IdProcessInSide;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 4)] public string RawMaterial;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 5)] public string PackagingNumber;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 6)] public int Quantity;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 7)] public string TimeStamp;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 8)] public int EntryCount;
        public MESReportExternalMaterialAddRequest() { }
        public MESReportExternalMaterialAddRequest(int IdBuffer, string SerialNumber, int IdProcessInLocation, int IdProcessInSide, string RawMaterial, string PackagingNumber, int Quantity, string TimeStamp, int EntryCount) { this.IdBuffer = IdBuffer; this.SerialNumber = SerialNumber; this.IdProcessInLocation = IdProcessInLocation; this.IdProcessInSide = IdProcessInSide; this.RawMaterial = RawMaterial; this.PackagingNumber = PackagingNumber; this.Quantity = Quantity; this.TimeStamp = TimeStamp; this.EntryCount = EntryCount; }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DebuggerStepThrough]
    [MessageContractAttribute(WrapperName = "MESReportExternalMaterialAddResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class MESReportExternalMaterialAddResponse
    {
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)] public int MESReportExternalMaterialAddResult;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)] public int EntryCount;
        public MESReportExternalMaterialAddResponse() { }
        public MESReportExternalMaterialAddResponse(int MESReportExternalMaterialAddResult, int EntryCount) { this.MESReportExternalMaterialAddResult = MESReportExternalMaterialAddResult; this.EntryCount = EntryCount; }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DebuggerStepThrough]
    [MessageContractAttribute(WrapperName = "MESReportExternalMaterialClose", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class MESReportExternalMaterialCloseRequest
    {
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)] public int IdBuffer;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)] public int EntryCount;
        public MESReportExternalMaterialCloseRequest() { }
        public MESReportExternalMaterialCloseRequest(int IdBuffer, int EntryCount) { this.IdBuffer = IdBuffer; this.EntryCount = EntryCount; }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DebuggerStepThrough]
    [MessageContractAttribute(WrapperName = "MESReportExternalMaterialCloseResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class MESReportExternalMaterialCloseResponse
    {
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)] public int MESReportExternalMaterialCloseResult;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)] public int EntryCount;
        public MESReportExternalMaterialCloseResponse() { }
        public MESReportExternalMaterialCloseResponse(int MESReportExternalMaterialCloseResult, int EntryCount) { this.MESReportExternalMaterialCloseResult = MESReportExternalMaterialCloseResult; this.EntryCount = EntryCount; }
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DebuggerStepThrough]
    [MessageContractAttribute(WrapperName = "MESGetCustomerSerialNumber", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class MESGetCustomerSerialNumberRequest
    {
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)] public string IdProductionLine;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)] public string IdProductionCapacity;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)] public int IdProcessInLocation;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 3)] public string SerialNumber;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 4)] public string CustomerSerialNumber;
        public MESGetCustomerSerialNumberRequest() { }
        public MESGetCustomerSerialNumberRequest(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, string SerialNumber, string CustomerSerialNumber) { this.IdProductionLine = IdProductionLine; this.IdProductionCapacity = IdProductionCapacity; this.IdProcessInLocation = IdProcessInLocation; this.SerialNumber = SerialNumber; this.CustomerSerialNumber = CustomerSerialNumber; }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DebuggerStepThrough]
    [MessageContractAttribute(WrapperName = "MESGetCustomerSerialNumberResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class MESGetCustomerSerialNumberResponse
    {
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)] public int MESGetCustomerSerialNumberResult;
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)] public string CustomerSerialNumber;
        public MESGetCustomerSerialNumberResponse() { }
        public MESGetCustomerSerialNumberResponse(int MESGetCustomerSerialNumberResult, string CustomerSerialNumber) { this.MESGetCustomerSerialNumberResult = MESGetCustomerSerialNumberResult; this.CustomerSerialNumber = CustomerSerialNumber; }
    }
}
