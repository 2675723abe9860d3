using System.ServiceModel;

namespace BECWCFServiceDLL
{
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "MESInitInterface", WrapperNamespace = "http://tempuri.org/")]
    public class MESInitInterfaceRequest
    {
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public string ClientVersion;

        [MessageBodyMember(Namespace="http://tempuri.org/", Order=1)]
        public string IdProductionLine;

        [MessageBodyMember(Namespace="http://tempuri.org/", Order=2)]
        public string AdressLineserver;

        [MessageBodyMember(Namespace="http://tempuri.org/", Order=3)]
        public int dllTimeout;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=4)]
        public string ServiceVersion;
        
        public MESInitInterfaceRequest()
        {
        }
        
        public MESInitInterfaceRequest(string ClientVersion, string IdProductionLine, string AdressLineserver, int dllTimeout, string ServiceVersion)
        {
            this.ClientVersion = ClientVersion;
            this.IdProductionLine = IdProductionLine;
            this.AdressLineserver = AdressLineserver;
            this.dllTimeout = dllTimeout;
            this.ServiceVersion = ServiceVersion;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "MESInitInterfaceResponse", WrapperNamespace = "http://tempuri.org/")]
    public class MESInitInterfaceResponse
    {
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public int MESInitInterfaceResult;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=1)]
        public int dllTimeout;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=2)]
        public string ServiceVersion;
        
        public MESInitInterfaceResponse()
        {
        }
        
        public MESInitInterfaceResponse(int MESInitInterfaceResult, int dllTimeout, string ServiceVersion)
        {
            this.MESInitInterfaceResult = MESInitInterfaceResult;
            this.dllTimeout = dllTimeout;
            this.ServiceVersion = ServiceVersion;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "MESGenerateSerial", WrapperNamespace = "http://tempuri.org/")]
    public class MESGenerateSerialRequest
    {
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public string IdProductionLine;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=1)]
        public string IdProductionCapacity;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=2)]
        public int IdProcessInLocation;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=3)]
        public string SerialNumber;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=4)]
        public string ArticleNumber;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=5)]
        public string articlename;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=6)]
        public string articleversion;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=7)]
        public int remainorderquantity;
        
        public MESGenerateSerialRequest()
        {
        }
        
        public MESGenerateSerialRequest(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, string SerialNumber, string ArticleNumber, string articlename, string articleversion, int remainorderquantity)
        {
            this.IdProductionLine = IdProductionLine;
            this.IdProductionCapacity = IdProductionCapacity;
            this.IdProcessInLocation = IdProcessInLocation;
            this.SerialNumber = SerialNumber;
            this.ArticleNumber = ArticleNumber;
            this.articlename = articlename;
            this.articleversion = articleversion;
            this.remainorderquantity = remainorderquantity;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "MESGenerateSerialResponse", WrapperNamespace = "http://tempuri.org/")]
    public class MESGenerateSerialResponse
    {
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public int MESGenerateSerialResult;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=1)]
        public string SerialNumber;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=2)]
        public string ArticleNumber;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=3)]
        public string articlename;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=4)]
        public string articleversion;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=5)]
        public int remainorderquantity;
        
        public MESGenerateSerialResponse()
        {
        }
        
        public MESGenerateSerialResponse(int MESGenerateSerialResult, string SerialNumber, string ArticleNumber, string articlename, string articleversion, int remainorderquantity)
        {
            this.MESGenerateSerialResult = MESGenerateSerialResult;
            this.SerialNumber = SerialNumber;
            this.ArticleNumber = ArticleNumber;
            this.articlename = articlename;
            this.articleversion = articleversion;
            this.remainorderquantity = remainorderquantity;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "MESGetNow", WrapperNamespace = "http://tempuri.org/")]
    public class MESGetNowRequest
    {
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public string NowDateTime;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=1)]
        public int Shift;
        
        public MESGetNowRequest()
        {
        }
        
        public MESGetNowRequest(string NowDateTime, int Shift)
        {
            this.NowDateTime = NowDateTime;
            this.Shift = Shift;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "MESGetNowResponse", WrapperNamespace = "http://tempuri.org/")]
    public class MESGetNowResponse
    {
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public int MESGetNowResult;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=1)]
        public string NowDateTime;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=2)]
        public int Shift;
        
        public MESGetNowResponse()
        {
        }
        
        public MESGetNowResponse(int MESGetNowResult, string NowDateTime, int Shift)
        {
            this.MESGetNowResult = MESGetNowResult;
            this.NowDateTime = NowDateTime;
            this.Shift = Shift;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "MESGetResidueOfProducts", WrapperNamespace = "http://tempuri.org/")]
    public class MESGetResidueOfProductsRequest
    {
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public string IdProductionLine;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=1)]
        public string IdProductionCapacity;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=2)]
        public int RemainOrderQuantity;
        
        public MESGetResidueOfProductsRequest()
        {
        }
        
        public MESGetResidueOfProductsRequest(string IdProductionLine, string IdProductionCapacity, int RemainOrderQuantity)
        {
            this.IdProductionLine = IdProductionLine;
            this.IdProductionCapacity = IdProductionCapacity;
            this.RemainOrderQuantity = RemainOrderQuantity;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "MESGetResidueOfProductsResponse", WrapperNamespace = "http://tempuri.org/")]
    public class MESGetResidueOfProductsResponse
    {
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public int MESGetResidueOfProductsResult;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=1)]
        public int RemainOrderQuantity;
        
        public MESGetResidueOfProductsResponse()
        {
        }
        
        public MESGetResidueOfProductsResponse(int MESGetResidueOfProductsResult, int RemainOrderQuantity)
        {
            this.MESGetResidueOfProductsResult = MESGetResidueOfProductsResult;
            this.RemainOrderQuantity = RemainOrderQuantity;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "MESQueryProductionData", WrapperNamespace = "http://tempuri.org/")]
    public class MESQueryProductionDataRequest
    {
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public string SerialNumber;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=1)]
        public string Ordernumber;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=2)]
        public string ArticleNumber;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=3)]
        public string ArticleName;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=4)]
        public string ArticleVersion;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=5)]
        public int ArticleStatus;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=6)]
        public int RemainOrderQuantity;
        
        public MESQueryProductionDataRequest()
        {
        }
        
        public MESQueryProductionDataRequest(string SerialNumber, string Ordernumber, string ArticleNumber, string ArticleName, string ArticleVersion, int ArticleStatus, int RemainOrderQuantity)
        {
            this.SerialNumber = SerialNumber;
            this.Ordernumber = Ordernumber;
            this.ArticleNumber = ArticleNumber;
            this.ArticleName = ArticleName;
            this.ArticleVersion = ArticleVersion;
            this.ArticleStatus = ArticleStatus;
            this.RemainOrderQuantity = RemainOrderQuantity;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "MESQueryProductionDataResponse", WrapperNamespace = "http://tempuri.org/")]
    public class MESQueryProductionDataResponse
    {
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public int MESQueryProductionDataResult;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=1)]
        public string Ordernumber;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=2)]
        public string ArticleNumber;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=3)]
        public string ArticleName;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=4)]
        public string ArticleVersion;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=5)]
        public int ArticleStatus;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=6)]
        public int RemainOrderQuantity;
        
        public MESQueryProductionDataResponse()
        {
        }
        
        public MESQueryProductionDataResponse(int MESQueryProductionDataResult, string Ordernumber, string ArticleNumber, string ArticleName, string ArticleVersion, int ArticleStatus, int RemainOrderQuantity)
        {
            this.MESQueryProductionDataResult = MESQueryProductionDataResult;
            this.Ordernumber = Ordernumber;
            this.ArticleNumber = ArticleNumber;
            this.ArticleName = ArticleName;
            this.ArticleVersion = ArticleVersion;
            this.ArticleStatus = ArticleStatus;
            this.RemainOrderQuantity = RemainOrderQuantity;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "MESQueryProduction", WrapperNamespace = "http://tempuri.org/")]
    public class MESQueryProductionRequest
    {
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public string IdProductionLine;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=1)]
        public string IdProductionCapacity;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=2)]
        public int IdProcessInLocation;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=3)]
        public int IdProcessInSide;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=4)]
        public string SerialNumber;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=5)]
        public string MachineProgram;
        
        public MESQueryProductionRequest()
        {
        }
        
        public MESQueryProductionRequest(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdProcessInSide, string SerialNumber, string MachineProgram)
        {
            this.IdProductionLine = IdProductionLine;
            this.IdProductionCapacity = IdProductionCapacity;
            this.IdProcessInLocation = IdProcessInLocation;
            this.IdProcessInSide = IdProcessInSide;
            this.SerialNumber = SerialNumber;
            this.MachineProgram = MachineProgram;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "MESQueryProductionResponse", WrapperNamespace = "http://tempuri.org/")]
    public class MESQueryProductionResponse
    {
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public int MESQueryProductionResult;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=1)]
        public string MachineProgram;
        
        public MESQueryProductionResponse()
        {
        }
        
        public MESQueryProductionResponse(int MESQueryProductionResult, string MachineProgram)
        {
            this.MESQueryProductionResult = MESQueryProductionResult;
            this.MachineProgram = MachineProgram;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "MESQueryProductionItem", WrapperNamespace = "http://tempuri.org/")]
    public class MESQueryProductionItemRequest
    {
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public string IdProductionLine;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=1)]
        public string IdProductionCapacity;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=2)]
        public int IdProcessInLocation;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=3)]
        public int IdProcessInSide;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=4)]
        public string SerialNumber;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=5)]
        public string Item;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=6)]
        public string MachineProgram;
        
        public MESQueryProductionItemRequest()
        {
        }
        
        public MESQueryProductionItemRequest(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdProcessInSide, string SerialNumber, string Item, string MachineProgram)
        {
            this.IdProductionLine = IdProductionLine;
            this.IdProductionCapacity = IdProductionCapacity;
            this.IdProcessInLocation = IdProcessInLocation;
            this.IdProcessInSide = IdProcessInSide;
            this.SerialNumber = SerialNumber;
            this.Item = Item;
            this.MachineProgram = MachineProgram;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "MESQueryProductionItemResponse", WrapperNamespace = "http://tempuri.org/")]
    public class MESQueryProductionItemResponse
    {
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public int MESQueryProductionItemResult;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=1)]
        public string MachineProgram;
        
        public MESQueryProductionItemResponse()
        {
        }
        
        public MESQueryProductionItemResponse(int MESQueryProductionItemResult, string MachineProgram)
        {
            this.MESQueryProductionItemResult = MESQueryProductionItemResult;
            this.MachineProgram = MachineProgram;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "MESReportDataCreate", WrapperNamespace = "http://tempuri.org/")]
    public class MESReportDataCreateRequest
    {
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public string IdProductionLine;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=1)]
        public string IdProductionCapacity;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=2)]
        public int IdBuffer;
        
        public MESReportDataCreateRequest()
        {
        }
        
        public MESReportDataCreateRequest(string IdProductionLine, string IdProductionCapacity, int IdBuffer)
        {
            this.IdProductionLine = IdProductionLine;
            this.IdProductionCapacity = IdProductionCapacity;
            this.IdBuffer = IdBuffer;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "MESReportDataCreateResponse", WrapperNamespace = "http://tempuri.org/")]
    public class MESReportDataCreateResponse
    {
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public int MESReportDataCreateResult;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=1)]
        public int IdBuffer;
        
        public MESReportDataCreateResponse()
        {
        }
        
        public MESReportDataCreateResponse(int MESReportDataCreateResult, int IdBuffer)
        {
            this.MESReportDataCreateResult = MESReportDataCreateResult;
            this.IdBuffer = IdBuffer;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "MESReportDataAdd", WrapperNamespace = "http://tempuri.org/")]
    public class MESReportDataAddRequest
    {
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public int IdBuffer;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=1)]
        public string SerialNumber;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=2)]
        public int IdProcessInLocation;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=3)]
        public int IdProcessInSide;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=4)]
        public string IdProcessData;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=5)]
        public string LocationProcessData;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=6)]
        public string ValueProcessData;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=7)]
        public string UnitProcessData;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=8)]
        public string MinProcessData;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=9)]
        public string MaxProcessData;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=10)]
        public string NomProcessData;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=11)]
        public string TolProcessData;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=12)]
        public int ResultProcessData;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=13)]
        public string TimeStamp;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=14)]
        public int EntryCount;
        
        public MESReportDataAddRequest()
        {
        }
        
        public MESReportDataAddRequest(int IdBuffer, string SerialNumber, int IdProcessInLocation, int IdProcessInSide, string IdProcessData, string LocationProcessData, string ValueProcessData, string UnitProcessData, string MinProcessData, string MaxProcessData, string NomProcessData, string TolProcessData, int ResultProcessData, string TimeStamp, int EntryCount)
        {
            this.IdBuffer = IdBuffer;
            this.SerialNumber = SerialNumber;
            this.IdProcessInLocation = IdProcessInLocation;
            this.IdProcessInSide = IdProcessInSide;
            this.IdProcessData = IdProcessData;
            this.LocationProcessData = LocationProcessData;
            this.ValueProcessData = ValueProcessData;
            this.UnitProcessData = UnitProcessData;
            this.MinProcessData = MinProcessData;
            this.MaxProcessData = MaxProcessData;
            this.NomProcessData = NomProcessData;
            this.TolProcessData = TolProcessData;
            this.ResultProcessData = ResultProcessData;
            this.TimeStamp = TimeStamp;
            this.EntryCount = EntryCount;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "MESReportDataAddResponse", WrapperNamespace = "http://tempuri.org/")]
    public class MESReportDataAddResponse
    {
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public int MESReportDataAddResult;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=1)]
        public int EntryCount;
        
        public MESReportDataAddResponse()
        {
        }
        
        public MESReportDataAddResponse(int MESReportDataAddResult, int EntryCount)
        {
            this.MESReportDataAddResult = MESReportDataAddResult;
            this.EntryCount = EntryCount;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "MESReportDataClose", WrapperNamespace = "http://tempuri.org/")]
    public class MESReportDataCloseRequest
    {
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public int IdBuffer;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=1)]
        public int EntryCount;
        
        public MESReportDataCloseRequest()
        {
        }
        
        public MESReportDataCloseRequest(int IdBuffer, int EntryCount)
        {
            this.IdBuffer = IdBuffer;
            this.EntryCount = EntryCount;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "MESReportDataCloseResponse", WrapperNamespace = "http://tempuri.org/")]
    public class MESReportDataCloseResponse
    {
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public int MESReportDataCloseResult;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=1)]
        public int EntryCount;
        
        public MESReportDataCloseResponse()
        {
        }
        
        public MESReportDataCloseResponse(int MESReportDataCloseResult, int EntryCount)
        {
            this.MESReportDataCloseResult = MESReportDataCloseResult;
            this.EntryCount = EntryCount;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "MESReportFailureCreate", WrapperNamespace = "http://tempuri.org/")]
    public class MESReportFailureCreateRequest
    {
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public string IdProductionLine;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=1)]
        public string IdProductionCapacity;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=2)]
        public int IdBuffer;
        
        public MESReportFailureCreateRequest()
        {
        }
        
        public MESReportFailureCreateRequest(string IdProductionLine, string IdProductionCapacity, int IdBuffer)
        {
            this.IdProductionLine = IdProductionLine;
            this.IdProductionCapacity = IdProductionCapacity;
            this.IdBuffer = IdBuffer;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "MESReportFailureCreateResponse", WrapperNamespace = "http://tempuri.org/")]
    public class MESReportFailureCreateResponse
    {
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public int MESReportFailureCreateResult;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=1)]
        public int IdBuffer;
        
        public MESReportFailureCreateResponse()
        {
        }
        
        public MESReportFailureCreateResponse(int MESReportFailureCreateResult, int IdBuffer)
        {
            this.MESReportFailureCreateResult = MESReportFailureCreateResult;
            this.IdBuffer = IdBuffer;
        }
    }
}
