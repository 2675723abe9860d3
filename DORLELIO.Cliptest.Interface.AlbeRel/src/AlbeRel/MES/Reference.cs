namespace BECWCFServiceDLL {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="MESReportFailureAdd", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class MESReportFailureAddRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int IdBuffer;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string SerialNumber;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int IdProcessInLocation;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public int IdProcessInSide;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string LocationFailure;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public string TypeFailure;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
        public string LowerBoundFailure;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=7)]
        public string UpperBoundFailure;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=8)]
        public string ActualValueFailure;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=9)]
        public string TargetFailure;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=10)]
        public string TimeStamp;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=11)]
        public int EntryCount;
        
        public MESReportFailureAddRequest() {
        }
        
        public MESReportFailureAddRequest(int IdBuffer, string SerialNumber, int IdProcessInLocation, int IdProcessInSide, string LocationFailure, string TypeFailure, string LowerBoundFailure, string UpperBoundFailure, string ActualValueFailure, string TargetFailure, string TimeStamp, int EntryCount) {
            this.IdBuffer = IdBuffer;
            this.SerialNumber = SerialNumber;
            this.IdProcessInLocation = IdProcessInLocation;
            this.IdProcessInSide = IdProcessInSide;
            this.LocationFailure = LocationFailure;
            this.TypeFailure = TypeFailure;
            this.LowerBoundFailure = LowerBoundFailure;
            this.UpperBoundFailure = UpperBoundFailure;
            this.ActualValueFailure = ActualValueFailure;
            this.TargetFailure = TargetFailure;
            this.TimeStamp = TimeStamp;
            this.EntryCount = EntryCount;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="MESReportFailureAddResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class MESReportFailureAddResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int MESReportFailureAddResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int EntryCount;
        
        public MESReportFailureAddResponse() {
        }
        
        public MESReportFailureAddResponse(int MESReportFailureAddResult, int EntryCount) {
            this.MESReportFailureAddResult = MESReportFailureAddResult;
            this.EntryCount = EntryCount;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="MESReportFailureClose", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class MESReportFailureCloseRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int IdBuffer;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int EntryCount;
        
        public MESReportFailureCloseRequest() {
        }
        
        public MESReportFailureCloseRequest(int IdBuffer, int EntryCount) {
            this.IdBuffer = IdBuffer;
            this.EntryCount = EntryCount;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="MESReportFailureCloseResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class MESReportFailureCloseResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int MESReportFailureCloseResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int EntryCount;
        
        public MESReportFailureCloseResponse() {
        }
        
        public MESReportFailureCloseResponse(int MESReportFailureCloseResult, int EntryCount) {
            this.MESReportFailureCloseResult = MESReportFailureCloseResult;
            this.EntryCount = EntryCount;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="MESReportMaterialCreate", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class MESReportMaterialCreateRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string IdProductionLine;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string IdProductionCapacity;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int IdBuffer;
        
        public MESReportMaterialCreateRequest() {
        }
        
        public MESReportMaterialCreateRequest(string IdProductionLine, string IdProductionCapacity, int IdBuffer) {
            this.IdProductionLine = IdProductionLine;
            this.IdProductionCapacity = IdProductionCapacity;
            this.IdBuffer = IdBuffer;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="MESReportMaterialCreateResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class MESReportMaterialCreateResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int MESReportMaterialCreateResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int IdBuffer;
        
        public MESReportMaterialCreateResponse() {
        }
        
        public MESReportMaterialCreateResponse(int MESReportMaterialCreateResult, int IdBuffer) {
            this.MESReportMaterialCreateResult = MESReportMaterialCreateResult;
            this.IdBuffer = IdBuffer;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="MESReportMaterialAdd", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class MESReportMaterialAddRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int IdBuffer;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string SerialNumber;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int IdProcessInLocation;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public int IdProcessInSide;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string PackagingNumber;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public string SupplierNumber;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
        public int Quantity;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=7)]
        public string TimeStamp;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=8)]
        public int EntryCount;
        
        public MESReportMaterialAddRequest() {
        }
        
        public MESReportMaterialAddRequest(int IdBuffer, string SerialNumber, int IdProcessInLocation, int IdProcessInSide, string PackagingNumber, string SupplierNumber, int Quantity, string TimeStamp, int EntryCount) {
            this.IdBuffer = IdBuffer;
            this.SerialNumber = SerialNumber;
            this.IdProcessInLocation = IdProcessInLocation;
            this.IdProcessInSide = IdProcessInSide;
            this.PackagingNumber = PackagingNumber;
            this.SupplierNumber = SupplierNumber;
            this.Quantity = Quantity;
            this.TimeStamp = TimeStamp;
            this.EntryCount = EntryCount;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="MESReportMaterialAddResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class MESReportMaterialAddResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int MESReportMaterialAddResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int EntryCount;
        
        public MESReportMaterialAddResponse() {
        }
        
        public MESReportMaterialAddResponse(int MESReportMaterialAddResult, int EntryCount) {
            this.MESReportMaterialAddResult = MESReportMaterialAddResult;
            this.EntryCount = EntryCount;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="MESReportMaterialClose", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class MESReportMaterialCloseRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int IdBuffer;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int EntryCount;
        
        public MESReportMaterialCloseRequest() {
        }
        
        public MESReportMaterialCloseRequest(int IdBuffer, int EntryCount) {
            this.IdBuffer = IdBuffer;
            this.EntryCount = EntryCount;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="MESReportMaterialCloseResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class MESReportMaterialCloseResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int MESReportMaterialCloseResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int EntryCount;
        
        public MESReportMaterialCloseResponse() {
        }
        
        public MESReportMaterialCloseResponse(int MESReportMaterialCloseResult, int EntryCount) {
            this.MESReportMaterialCloseResult = MESReportMaterialCloseResult;
            this.EntryCount = EntryCount;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="MESQueryData", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class MESQueryDataRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string IdProductionLine;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string IdProductionCapacity;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string SerialNumber;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string IDProcessData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string DataValue;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public string DataUnit;
        
        public MESQueryDataRequest() {
        }
        
        public MESQueryDataRequest(string IdProductionLine, string IdProductionCapacity, string SerialNumber, string IDProcessData, string DataValue, string DataUnit) {
            this.IdProductionLine = IdProductionLine;
            this.IdProductionCapacity = IdProductionCapacity;
            this.SerialNumber = SerialNumber;
            this.IDProcessData = IDProcessData;
            this.DataValue = DataValue;
            this.DataUnit = DataUnit;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="MESQueryDataResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class MESQueryDataResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int MESQueryDataResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string DataValue;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string DataUnit;
        
        public MESQueryDataResponse() {
        }
        
        public MESQueryDataResponse(int MESQueryDataResult, string DataValue, string DataUnit) {
            this.MESQueryDataResult = MESQueryDataResult;
            this.DataValue = DataValue;
            this.DataUnit = DataUnit;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="MESReportPseudoFailureCreate", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class MESReportPseudoFailureCreateRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string IdProductionLine;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string IdProductionCapacity;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int IdBuffer;
        
        public MESReportPseudoFailureCreateRequest() {
        }
        
        public MESReportPseudoFailureCreateRequest(string IdProductionLine, string IdProductionCapacity, int IdBuffer) {
            this.IdProductionLine = IdProductionLine;
            this.IdProductionCapacity = IdProductionCapacity;
            this.IdBuffer = IdBuffer;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="MESReportPseudoFailureCreateResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class MESReportPseudoFailureCreateResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int MESReportPseudoFailureCreateResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int IdBuffer;
        
        public MESReportPseudoFailureCreateResponse() {
        }
        
        public MESReportPseudoFailureCreateResponse(int MESReportPseudoFailureCreateResult, int IdBuffer) {
            this.MESReportPseudoFailureCreateResult = MESReportPseudoFailureCreateResult;
            this.IdBuffer = IdBuffer;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="MESReportPseudoFailureAdd", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class MESReportPseudoFailureAddRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int IdBuffer;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string SerialNumber;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int IdProcessInLocation;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public int IdProcessInSide;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string LocationFailure;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public string TypeFailure;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
        public string LowerBoundFailure;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=7)]
        public string UpperBoundFailure;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=8)]
        public string ActualValueFailure;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=9)]
        public string TargetFailure;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=10)]
        public string TimeStamp;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=11)]
        public int EntryCount;
        
        public MESReportPseudoFailureAddRequest() {
        }
        
        public MESReportPseudoFailureAddRequest(int IdBuffer, string SerialNumber, int IdProcessInLocation, int IdProcessInSide, string LocationFailure, string TypeFailure, string LowerBoundFailure, string UpperBoundFailure, string ActualValueFailure, string TargetFailure, string TimeStamp, int EntryCount) {
            this.IdBuffer = IdBuffer;
            this.SerialNumber = SerialNumber;
            this.IdProcessInLocation = IdProcessInLocation;
            this.IdProcessInSide = IdProcessInSide;
            this.LocationFailure = LocationFailure;
            this.TypeFailure = TypeFailure;
            this.LowerBoundFailure = LowerBoundFailure;
            this.UpperBoundFailure = UpperBoundFailure;
            this.ActualValueFailure = ActualValueFailure;
            this.TargetFailure = TargetFailure;
            this.TimeStamp = TimeStamp;
            this.EntryCount = EntryCount;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="MESReportPseudoFailureAddResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class MESReportPseudoFailureAddResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int MESReportPseudoFailureAddResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int EntryCount;
        
        public MESReportPseudoFailureAddResponse() {
        }
        
        public MESReportPseudoFailureAddResponse(int MESReportPseudoFailureAddResult, int EntryCount) {
            this.MESReportPseudoFailureAddResult = MESReportPseudoFailureAddResult;
            this.EntryCount = EntryCount;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="MESReportPseudoFailureClose", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class MESReportPseudoFailureCloseRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int IdBuffer;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int EntryCount;
        
        public MESReportPseudoFailureCloseRequest() {
        }
        
        public MESReportPseudoFailureCloseRequest(int IdBuffer, int EntryCount) {
            this.IdBuffer = IdBuffer;
            this.EntryCount = EntryCount;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="MESReportPseudoFailureCloseResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class MESReportPseudoFailureCloseResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int MESReportPseudoFailureCloseResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int EntryCount;
        
        public MESReportPseudoFailureCloseResponse() {
        }
        
        public MESReportPseudoFailureCloseResponse(int MESReportPseudoFailureCloseResult, int EntryCount) {
            this.MESReportPseudoFailureCloseResult = MESReportPseudoFailureCloseResult;
            this.EntryCount = EntryCount;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="MESQueryProductionXML", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class MESQueryProductionXMLRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string IdProductionLine;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string IdProductionCapacity;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int IdProcessInLocation;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public int IdProcessInSide;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string SerialNumber;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public string XMLdata;
        
        public MESQueryProductionXMLRequest() {
        }
        
        public MESQueryProductionXMLRequest(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdProcessInSide, string SerialNumber, string XMLdata) {
            this.IdProductionLine = IdProductionLine;
            this.IdProductionCapacity = IdProductionCapacity;
            this.IdProcessInLocation = IdProcessInLocation;
            this.IdProcessInSide = IdProcessInSide;
            this.SerialNumber = SerialNumber;
            this.XMLdata = XMLdata;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="MESQueryProductionXMLResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class MESQueryProductionXMLResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int MESQueryProductionXMLResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string XMLdata;
        
        public MESQueryProductionXMLResponse() {
        }
        
        public MESQueryProductionXMLResponse(int MESQueryProductionXMLResult, string XMLdata) {
            this.MESQueryProductionXMLResult = MESQueryProductionXMLResult;
            this.XMLdata = XMLdata;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="MESSetupMaterialQuantity", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class MESSetupMaterialQuantityRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string IdProductionLine;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string IdProductionCapacity;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int IdProcessInLocation;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public int IdSetupLocation;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string PackingNumber;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public string SupplierNumber;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
        public float SetupQuantity;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=7)]
        public string RawMaterial;
        
        public MESSetupMaterialQuantityRequest() {
        }
        
        public MESSetupMaterialQuantityRequest(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdSetupLocation, string PackingNumber, string SupplierNumber, float SetupQuantity, string RawMaterial) {
            this.IdProductionLine = IdProductionLine;
            this.IdProductionCapacity = IdProductionCapacity;
            this.IdProcessInLocation = IdProcessInLocation;
            this.IdSetupLocation = IdSetupLocation;
            this.PackingNumber = PackingNumber;
            this.SupplierNumber = SupplierNumber;
            this.SetupQuantity = SetupQuantity;
            this.RawMaterial = RawMaterial;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="MESSetupMaterialQuantityResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class MESSetupMaterialQuantityResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int MESSetupMaterialQuantityResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string RawMaterial;
        
        public MESSetupMaterialQuantityResponse() {
        }
        
        public MESSetupMaterialQuantityResponse(int MESSetupMaterialQuantityResult, string RawMaterial) {
            this.MESSetupMaterialQuantityResult = MESSetupMaterialQuantityResult;
            this.RawMaterial = RawMaterial;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="MESQueryMachineStatusXML", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class MESQueryMachineStatusXMLRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string IdProductionLine;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string IdProductionCapacity;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int IdProcessInLocation;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string XMLdata;
        
        public MESQueryMachineStatusXMLRequest() {
        }
        
        public MESQueryMachineStatusXMLRequest(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, string XMLdata) {
            this.IdProductionLine = IdProductionLine;
            this.IdProductionCapacity = IdProductionCapacity;
            this.IdProcessInLocation = IdProcessInLocation;
            this.XMLdata = XMLdata;
        }
    }
}
