#pragma warning disable 1591

namespace BECWCFServiceDLL {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class ReportData {
        
        private string serialNumberField;
        
        private int idProcessInLocationField;
        
        private int idProcessInSideField;
        
        private string idProcessDataField;
        
        private string locationProcessDataField;
        
        private string valueProcessDataField;
        
        private string unitProcessDataField;
        
        private string minProcessDataField;
        
        private string maxProcessDataField;
        
        private string nomProcessDataField;
        
        private string tolProcessDataField;
        
        private int resultProcessDataField;
        
        private string timeStampField;
        
        private int entryCountField;
        
        /// <remarks/>
        public string SerialNumber {
            get {
                return this.serialNumberField;
            }
            set {
                this.serialNumberField = value;
            }
        }
        
        /// <remarks/>
        public int IdProcessInLocation {
            get {
                return this.idProcessInLocationField;
            }
            set {
                this.idProcessInLocationField = value;
            }
        }
        
        /// <remarks/>
        public int IdProcessInSide {
            get {
                return this.idProcessInSideField;
            }
            set {
                this.idProcessInSideField = value;
            }
        }
        
        /// <remarks/>
        public string IdProcessData {
            get {
                return this.idProcessDataField;
            }
            set {
                this.idProcessDataField = value;
            }
        }
        
        /// <remarks/>
        public string LocationProcessData {
            get {
                return this.locationProcessDataField;
            }
            set {
                this.locationProcessDataField = value;
            }
        }
        
        /// <remarks/>
        public string ValueProcessData {
            get {
                return this.valueProcessDataField;
            }
            set {
                this.valueProcessDataField = value;
            }
        }
        
        /// <remarks/>
        public string UnitProcessData {
            get {
                return this.unitProcessDataField;
            }
            set {
                this.unitProcessDataField = value;
            }
        }
        
        /// <remarks/>
        public string MinProcessData {
            get {
                return this.minProcessDataField;
            }
            set {
                this.minProcessDataField = value;
            }
        }
        
        /// <remarks/>
        public string MaxProcessData {
            get {
                return this.maxProcessDataField;
            }
            set {
                this.maxProcessDataField = value;
            }
        }
        
        /// <remarks/>
        public string NomProcessData {
            get {
                return this.nomProcessDataField;
            }
            set {
                this.nomProcessDataField = value;
            }
        }
        
        /// <remarks/>
        public string TolProcessData {
            get {
                return this.tolProcessDataField;
            }
            set {
                this.tolProcessDataField = value;
            }
        }
        
        /// <remarks/>
        public int ResultProcessData {
            get {
                return this.resultProcessDataField;
            }
            set {
                this.resultProcessDataField = value;
            }
        }
        
        /// <remarks/>
        public string TimeStamp {
            get {
                return this.timeStampField;
            }
            set {
                this.timeStampField = value;
            }
        }

        /// <remarks/>
        public int EntryCount {
            get {
                return this.entryCountField;
            }
            set {
                this.entryCountField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class ReportFailure {
        
        private string serialNumberField;
        
        private int idProcessInLocationField;
        
        private int idProcessInSideField;
        
        private string locationFailureField;
        
        private string typeFailureField;
        
        private string lowerBoundFailureField;
        
        private string upperBoundFailureField;
        
        private string actualValueFailureField;
        
        private string targetFailureField;
        
        private string timeStampField;
        
        private int entryCountField;
        
        /// <remarks/>
        public string SerialNumber {
            get {
                return this.serialNumberField;
            }
            set {
                this.serialNumberField = value;
            }
        }
        
        /// <remarks/>
        public int IdProcessInLocation {
            get {
                return this.idProcessInLocationField;
            }
            set {
                this.idProcessInLocationField = value;
            }
        }
        
        /// <remarks/>
        public int IdProcessInSide {
            get {
                return this.idProcessInSideField;
            }
            set {
                this.idProcessInSideField = value;
            }
        }
        
        /// <remarks/>
        public string LocationFailure {
            get {
                return this.locationFailureField;
            }
            set {
                this.locationFailureField = value;
            }
        }
        
        /// <remarks/>
        public string TypeFailure {
            get {
                return this.typeFailureField;
            }
            set {
                this.typeFailureField = value;
            }
        }
        
        /// <remarks/>
        public string LowerBoundFailure {
            get {
                return this.lowerBoundFailureField;
            }
            set {
                this.lowerBoundFailureField = value;
            }
        }
        
        /// <remarks/>
        public string UpperBoundFailure {
            get {
                return this.upperBoundFailureField;
            }
            set {
                this.upperBoundFailureField = value;
            }
        }
        
        /// <remarks/>
        public string ActualValueFailure {
            get {
                return this.actualValueFailureField;
            }
            set {
                this.actualValueFailureField = value;
            }
        }
        
        /// <remarks/>
        public string TargetFailure {
            get {
                return this.targetFailureField;
            }
            set {
                this.targetFailureField = value;
            }
        }
        
        /// <remarks/>
        public string TimeStamp {
            get {
                return this.timeStampField;
            }
            set {
                this.timeStampField = value;
            }
        }

        /// <remarks/>
        public int EntryCount {
            get {
                return this.entryCountField;
            }
            set {
                this.entryCountField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class ReportMaterial {
        
        private string serialNumberField;
        
        private int idProcessInLocationField;
        
        private int idProcessInSideField;
        
        private string packagingNumberField;

        private int supplierNumberField;

        private string supplierLotNumberField;

        private int partReferenceNumberField;
        
        private int quantityField;
        
        private string timeStampField;
        
        private int entryCountField;
        
        /// <remarks/>
        public string SerialNumber {
            get {
                return this.serialNumberField;
            }
            set {
                this.serialNumberField = value;
            }
        }
        
        /// <remarks/>
        public int IdProcessInLocation {
            get {
                return this.idProcessInLocationField;
            }
            set {
                this.idProcessInLocationField = value;
            }
        }
        
        /// <remarks/>
        public int IdProcessInSide {
            get {
                return this.idProcessInSideField;
            }
            set {
                this.idProcessInSideField = value;
            }
        }
        
        /// <remarks/>
        public string PackagingNumber {
            get {
                return this.packagingNumberField;
            }
            set {
                this.packagingNumberField = value;
            }
        }
        
        /// <remarks/>
        public int SupplierNumber {
            get {
                return this.supplierNumberField;
            }
            set {
                this.supplierNumberField = value;
            }
        }

        /// <remarks/>
        public string SupplierLotNumber
        {
            get
            {
                return this.supplierLotNumberField;
            }
            set
            {
                this.supplierLotNumberField = value;
            }
        }

        /// <remarks/>
        public int PartReferenceNumber
        {
            get
            {
                return this.partReferenceNumberField;
            }
            set
            {
                this.partReferenceNumberField = value;
            }
        }

        /// <remarks/>
        public int Quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
            }
        }
        
        /// <remarks/>
        public string TimeStamp {
            get {
                return this.timeStampField;
            }
            set {
                this.timeStampField = value;
            }
        }

        /// <remarks/>
        public int EntryCount {
            get {
                return this.entryCountField;
            }
            set {
                this.entryCountField = value;
            }
        }
    }
}
namespace BECWCFServiceDLL {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class BECWCFServiceHost_V5Client : System.ServiceModel.ClientBase<IBECWCFServiceHost_V5>, IBECWCFServiceHost_V5 {
        
        public BECWCFServiceHost_V5Client() {
        }
        
#if NETFRAMEWORK // configuration-file endpoints: the .NET WCF client has none
        public BECWCFServiceHost_V5Client(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public BECWCFServiceHost_V5Client(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public BECWCFServiceHost_V5Client(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
#endif
        public BECWCFServiceHost_V5Client(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public int MESInitCapacity(string IdProductionLine, string IdProductionCapacity) {
            return base.Channel.MESInitCapacity(IdProductionLine, IdProductionCapacity);
        }
        
        public System.Threading.Tasks.Task<int> MESInitCapacityAsync(string IdProductionLine, string IdProductionCapacity) {
            return base.Channel.MESInitCapacityAsync(IdProductionLine, IdProductionCapacity);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BECWCFServiceDLL.MESInitInterfaceResponse BECWCFServiceDLL.IBECWCFServiceHost_V5.MESInitInterface(BECWCFServiceDLL.MESInitInterfaceRequest request) {
            return base.Channel.MESInitInterface(request);
        }
        
        public int MESInitInterface(string ClientVersion, string IdProductionLine, string AdressLineserver, ref int dllTimeout, ref string ServiceVersion) {
            BECWCFServiceDLL.MESInitInterfaceRequest inValue = new BECWCFServiceDLL.MESInitInterfaceRequest();
            inValue.ClientVersion = ClientVersion;
            inValue.IdProductionLine = IdProductionLine;
            inValue.AdressLineserver = AdressLineserver;
            inValue.dllTimeout = dllTimeout;
            inValue.ServiceVersion = ServiceVersion;
            BECWCFServiceDLL.MESInitInterfaceResponse retVal = ((BECWCFServiceDLL.IBECWCFServiceHost_V5)(this)).MESInitInterface(inValue);
            dllTimeout = retVal.dllTimeout;
            ServiceVersion = retVal.ServiceVersion;
            return retVal.MESInitInterfaceResult;
        }
        
        public System.Threading.Tasks.Task<BECWCFServiceDLL.MESInitInterfaceResponse> MESInitInterfaceAsync(BECWCFServiceDLL.MESInitInterfaceRequest request) {
            return base.Channel.MESInitInterfaceAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BECWCFServiceDLL.MESGenerateSerialResponse BECWCFServiceDLL.IBECWCFServiceHost_V5.MESGenerateSerial(BECWCFServiceDLL.MESGenerateSerialRequest request) {
            return base.Channel.MESGenerateSerial(request);
        }
        
        public int MESGenerateSerial(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, ref string SerialNumber, ref string ArticleNumber, ref string articlename, ref string articleversion, ref int remainorderquantity) {
            BECWCFServiceDLL.MESGenerateSerialRequest inValue = new BECWCFServiceDLL.MESGenerateSerialRequest();
            inValue.IdProductionLine = IdProductionLine;
            inValue.IdProductionCapacity = IdProductionCapacity;
            inValue.IdProcessInLocation = IdProcessInLocation;
            inValue.SerialNumber = SerialNumber;
            inValue.ArticleNumber = ArticleNumber;
            inValue.articlename = articlename;
            inValue.articleversion = articleversion;
            inValue.remainorderquantity = remainorderquantity;
            BECWCFServiceDLL.MESGenerateSerialResponse retVal = ((BECWCFServiceDLL.IBECWCFServiceHost_V5)(this)).MESGenerateSerial(inValue);
            SerialNumber = retVal.SerialNumber;
            ArticleNumber = retVal.ArticleNumber;
            articlename = retVal.articlename;
            articleversion = retVal.articleversion;
            remainorderquantity = retVal.remainorderquantity;
            return retVal.MESGenerateSerialResult;
        }
        
        public System.Threading.Tasks.Task<BECWCFServiceDLL.MESGenerateSerialResponse> MESGenerateSerialAsync(BECWCFServiceDLL.MESGenerateSerialRequest request) {
            return base.Channel.MESGenerateSerialAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BECWCFServiceDLL.MESGetNowResponse BECWCFServiceDLL.IBECWCFServiceHost_V5.MESGetNow(BECWCFServiceDLL.MESGetNowRequest request) {
            return base.Channel.MESGetNow(request);
        }
        
        public int MESGetNow(ref string NowDateTime, ref int Shift) {
            BECWCFServiceDLL.MESGetNowRequest inValue = new BECWCFServiceDLL.MESGetNowRequest();
            inValue.NowDateTime = NowDateTime;
            inValue.Shift = Shift;
            BECWCFServiceDLL.MESGetNowResponse retVal = ((BECWCFServiceDLL.IBECWCFServiceHost_V5)(this)).MESGetNow(inValue);
            NowDateTime = retVal.NowDateTime;
            Shift = retVal.Shift;
            return retVal.MESGetNowResult;
        }
        
        public System.Threading.Tasks.Task<BECWCFServiceDLL.MESGetNowResponse> MESGetNowAsync(BECWCFServiceDLL.MESGetNowRequest request) {
            return base.Channel.MESGetNowAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BECWCFServiceDLL.MESGetResidueOfProductsResponse BECWCFServiceDLL.IBECWCFServiceHost_V5.MESGetResidueOfProducts(BECWCFServiceDLL.MESGetResidueOfProductsRequest request) {
            return base.Channel.MESGetResidueOfProducts(request);
        }
        
        public int MESGetResidueOfProducts(string IdProductionLine, string IdProductionCapacity, ref int RemainOrderQuantity) {
            BECWCFServiceDLL.MESGetResidueOfProductsRequest inValue = new BECWCFServiceDLL.MESGetResidueOfProductsRequest();
            inValue.IdProductionLine = IdProductionLine;
            inValue.IdProductionCapacity = IdProductionCapacity;
            inValue.RemainOrderQuantity = RemainOrderQuantity;
            BECWCFServiceDLL.MESGetResidueOfProductsResponse retVal = ((BECWCFServiceDLL.IBECWCFServiceHost_V5)(this)).MESGetResidueOfProducts(inValue);
            RemainOrderQuantity = retVal.RemainOrderQuantity;
            return retVal.MESGetResidueOfProductsResult;
        }
        
        public System.Threading.Tasks.Task<BECWCFServiceDLL.MESGetResidueOfProductsResponse> MESGetResidueOfProductsAsync(BECWCFServiceDLL.MESGetResidueOfProductsRequest request) {
            return base.Channel.MESGetResidueOfProductsAsync(request);
        }
        
        public int MESMergeSerial(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdProcessInSide, string SNMainPart, string SNLowerPart, int EnableControl) {
            return base.Channel.MESMergeSerial(IdProductionLine, IdProductionCapacity, IdProcessInLocation, IdProcessInSide, SNMainPart, SNLowerPart, EnableControl);
        }
        
        public System.Threading.Tasks.Task<int> MESMergeSerialAsync(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdProcessInSide, string SNMainPart, string SNLowerPart, int EnableControl) {
            return base.Channel.MESMergeSerialAsync(IdProductionLine, IdProductionCapacity, IdProcessInLocation, IdProcessInSide, SNMainPart, SNLowerPart, EnableControl);
        }
        
        public int MESMoveFromLot(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, string SerialNumber, string LotNumber) {
            return base.Channel.MESMoveFromLot(IdProductionLine, IdProductionCapacity, IdProcessInLocation, SerialNumber, LotNumber);
        }
        
        public System.Threading.Tasks.Task<int> MESMoveFromLotAsync(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, string SerialNumber, string LotNumber) {
            return base.Channel.MESMoveFromLotAsync(IdProductionLine, IdProductionCapacity, IdProcessInLocation, SerialNumber, LotNumber);
        }
        
        public int MESMoveToLot(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, string SerialNumber, string LotNumber) {
            return base.Channel.MESMoveToLot(IdProductionLine, IdProductionCapacity, IdProcessInLocation, SerialNumber, LotNumber);
        }
        
        public System.Threading.Tasks.Task<int> MESMoveToLotAsync(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, string SerialNumber, string LotNumber) {
            return base.Channel.MESMoveToLotAsync(IdProductionLine, IdProductionCapacity, IdProcessInLocation, SerialNumber, LotNumber);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BECWCFServiceDLL.MESQueryProductionDataResponse BECWCFServiceDLL.IBECWCFServiceHost_V5.MESQueryProductionData(BECWCFServiceDLL.MESQueryProductionDataRequest request) {
            return base.Channel.MESQueryProductionData(request);
        }
        
        public int MESQueryProductionData(string SerialNumber, ref string Ordernumber, ref string ArticleNumber, ref string ArticleName, ref string ArticleVersion, ref int ArticleStatus, ref int RemainOrderQuantity) {
            BECWCFServiceDLL.MESQueryProductionDataRequest inValue = new BECWCFServiceDLL.MESQueryProductionDataRequest();
            inValue.SerialNumber = SerialNumber;
            inValue.Ordernumber = Ordernumber;
            inValue.ArticleNumber = ArticleNumber;
            inValue.ArticleName = ArticleName;
            inValue.ArticleVersion = ArticleVersion;
            inValue.ArticleStatus = ArticleStatus;
            inValue.RemainOrderQuantity = RemainOrderQuantity;
            BECWCFServiceDLL.MESQueryProductionDataResponse retVal = ((BECWCFServiceDLL.IBECWCFServiceHost_V5)(this)).MESQueryProductionData(inValue);
            Ordernumber = retVal.Ordernumber;
            ArticleNumber = retVal.ArticleNumber;
            ArticleName = retVal.ArticleName;
            ArticleVersion = retVal.ArticleVersion;
            ArticleStatus = retVal.ArticleStatus;
            RemainOrderQuantity = retVal.RemainOrderQuantity;
            return retVal.MESQueryProductionDataResult;
        }
        
        public System.Threading.Tasks.Task<BECWCFServiceDLL.MESQueryProductionDataResponse> MESQueryProductionDataAsync(BECWCFServiceDLL.MESQueryProductionDataRequest request) {
            return base.Channel.MESQueryProductionDataAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BECWCFServiceDLL.MESQueryProductionResponse BECWCFServiceDLL.IBECWCFServiceHost_V5.MESQueryProduction(BECWCFServiceDLL.MESQueryProductionRequest request) {
            return base.Channel.MESQueryProduction(request);
        }
        
        public int MESQueryProduction(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdProcessInSide, string SerialNumber, ref string MachineProgram) {
            BECWCFServiceDLL.MESQueryProductionRequest inValue = new BECWCFServiceDLL.MESQueryProductionRequest();
            inValue.IdProductionLine = IdProductionLine;
            inValue.IdProductionCapacity = IdProductionCapacity;
            inValue.IdProcessInLocation = IdProcessInLocation;
            inValue.IdProcessInSide = IdProcessInSide;
            inValue.SerialNumber = SerialNumber;
            inValue.MachineProgram = MachineProgram;
            BECWCFServiceDLL.MESQueryProductionResponse retVal = ((BECWCFServiceDLL.IBECWCFServiceHost_V5)(this)).MESQueryProduction(inValue);
            MachineProgram = retVal.MachineProgram;
            return retVal.MESQueryProductionResult;
        }
        
        public System.Threading.Tasks.Task<BECWCFServiceDLL.MESQueryProductionResponse> MESQueryProductionAsync(BECWCFServiceDLL.MESQueryProductionRequest request) {
            return base.Channel.MESQueryProductionAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BECWCFServiceDLL.MESQueryProductionItemResponse BECWCFServiceDLL.IBECWCFServiceHost_V5.MESQueryProductionItem(BECWCFServiceDLL.MESQueryProductionItemRequest request) {
            return base.Channel.MESQueryProductionItem(request);
        }
        
        public int MESQueryProductionItem(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdProcessInSide, string SerialNumber, string Item, ref string MachineProgram) {
            BECWCFServiceDLL.MESQueryProductionItemRequest inValue = new BECWCFServiceDLL.MESQueryProductionItemRequest();
            inValue.IdProductionLine = IdProductionLine;
            inValue.IdProductionCapacity = IdProductionCapacity;
            inValue.IdProcessInLocation = IdProcessInLocation;
            inValue.IdProcessInSide = IdProcessInSide;
            inValue.SerialNumber = SerialNumber;
            inValue.Item = Item;
            inValue.MachineProgram = MachineProgram;
            BECWCFServiceDLL.MESQueryProductionItemResponse retVal = ((BECWCFServiceDLL.IBECWCFServiceHost_V5)(this)).MESQueryProductionItem(inValue);
            MachineProgram = retVal.MachineProgram;
            return retVal.MESQueryProductionItemResult;
        }
        
        public System.Threading.Tasks.Task<BECWCFServiceDLL.MESQueryProductionItemResponse> MESQueryProductionItemAsync(BECWCFServiceDLL.MESQueryProductionItemRequest request) {
            return base.Channel.MESQueryProductionItemAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BECWCFServiceDLL.MESReportDataCreateResponse BECWCFServiceDLL.IBECWCFServiceHost_V5.MESReportDataCreate(BECWCFServiceDLL.MESReportDataCreateRequest request) {
            return base.Channel.MESReportDataCreate(request);
        }
        
        public int MESReportDataCreate(string IdProductionLine, string IdProductionCapacity, ref int IdBuffer) {
            BECWCFServiceDLL.MESReportDataCreateRequest inValue = new BECWCFServiceDLL.MESReportDataCreateRequest();
            inValue.IdProductionLine = IdProductionLine;
            inValue.IdProductionCapacity = IdProductionCapacity;
            inValue.IdBuffer = IdBuffer;
            BECWCFServiceDLL.MESReportDataCreateResponse retVal = ((BECWCFServiceDLL.IBECWCFServiceHost_V5)(this)).MESReportDataCreate(inValue);
            IdBuffer = retVal.IdBuffer;
            return retVal.MESReportDataCreateResult;
        }
        
        public System.Threading.Tasks.Task<BECWCFServiceDLL.MESReportDataCreateResponse> MESReportDataCreateAsync(BECWCFServiceDLL.MESReportDataCreateRequest request) {
            return base.Channel.MESReportDataCreateAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BECWCFServiceDLL.MESReportDataAddResponse BECWCFServiceDLL.IBECWCFServiceHost_V5.MESReportDataAdd(BECWCFServiceDLL.MESReportDataAddRequest request) {
            return base.Channel.MESReportDataAdd(request);
        }
        
        public int MESReportDataAdd(int IdBuffer, string SerialNumber, int IdProcessInLocation, int IdProcessInSide, string IdProcessData, string LocationProcessData, string ValueProcessData, string UnitProcessData, string MinProcessData, string MaxProcessData, string NomProcessData, string TolProcessData, int ResultProcessData, string TimeStamp, ref int EntryCount) {
            BECWCFServiceDLL.MESReportDataAddRequest inValue = new BECWCFServiceDLL.MESReportDataAddRequest();
            inValue.IdBuffer = IdBuffer;
            inValue.SerialNumber = SerialNumber;
            inValue.IdProcessInLocation = IdProcessInLocation;
            inValue.IdProcessInSide = IdProcessInSide;
            inValue.IdProcessData = IdProcessData;
            inValue.LocationProcessData = LocationProcessData;
            inValue.ValueProcessData = ValueProcessData;
            inValue.UnitProcessData = UnitProcessData;
            inValue.MinProcessData = MinProcessData;
            inValue.MaxProcessData = MaxProcessData;
            inValue.NomProcessData = NomProcessData;
            inValue.TolProcessData = TolProcessData;
            inValue.ResultProcessData = ResultProcessData;
            inValue.TimeStamp = TimeStamp;
            inValue.EntryCount = EntryCount;
            BECWCFServiceDLL.MESReportDataAddResponse retVal = ((BECWCFServiceDLL.IBECWCFServiceHost_V5)(this)).MESReportDataAdd(inValue);
            EntryCount = retVal.EntryCount;
            return retVal.MESReportDataAddResult;
        }
        
        public System.Threading.Tasks.Task<BECWCFServiceDLL.MESReportDataAddResponse> MESReportDataAddAsync(BECWCFServiceDLL.MESReportDataAddRequest request) {
            return base.Channel.MESReportDataAddAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BECWCFServiceDLL.MESReportDataCloseResponse BECWCFServiceDLL.IBECWCFServiceHost_V5.MESReportDataClose(BECWCFServiceDLL.MESReportDataCloseRequest request) {
            return base.Channel.MESReportDataClose(request);
        }
        
        public int MESReportDataClose(int IdBuffer, ref int EntryCount) {
            BECWCFServiceDLL.MESReportDataCloseRequest inValue = new BECWCFServiceDLL.MESReportDataCloseRequest();
            inValue.IdBuffer = IdBuffer;
            inValue.EntryCount = EntryCount;
            BECWCFServiceDLL.MESReportDataCloseResponse retVal = ((BECWCFServiceDLL.IBECWCFServiceHost_V5)(this)).MESReportDataClose(inValue);
            EntryCount = retVal.EntryCount;
            return retVal.MESReportDataCloseResult;
        }
        
        public System.Threading.Tasks.Task<BECWCFServiceDLL.MESReportDataCloseResponse> MESReportDataCloseAsync(BECWCFServiceDLL.MESReportDataCloseRequest request) {
            return base.Channel.MESReportDataCloseAsync(request);
        }
        
        public int MESReportDataArray(string IdProductionLine, string IdProductionCapacity, BECWCFServiceDLL.ReportData[] ReportData) {
            return base.Channel.MESReportDataArray(IdProductionLine, IdProductionCapacity, ReportData);
        }
        
        public System.Threading.Tasks.Task<int> MESReportDataArrayAsync(string IdProductionLine, string IdProductionCapacity, BECWCFServiceDLL.ReportData[] ReportData) {
            return base.Channel.MESReportDataArrayAsync(IdProductionLine, IdProductionCapacity, ReportData);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BECWCFServiceDLL.MESReportFailureCreateResponse BECWCFServiceDLL.IBECWCFServiceHost_V5.MESReportFailureCreate(BECWCFServiceDLL.MESReportFailureCreateRequest request) {
            return base.Channel.MESReportFailureCreate(request);
        }
        
        public int MESReportFailureCreate(string IdProductionLine, string IdProductionCapacity, ref int IdBuffer) {
            BECWCFServiceDLL.MESReportFailureCreateRequest inValue = new BECWCFServiceDLL.MESReportFailureCreateRequest();
            inValue.IdProductionLine = IdProductionLine;
            inValue.IdProductionCapacity = IdProductionCapacity;
            inValue.IdBuffer = IdBuffer;
            BECWCFServiceDLL.MESReportFailureCreateResponse retVal = ((BECWCFServiceDLL.IBECWCFServiceHost_V5)(this)).MESReportFailureCreate(inValue);
            IdBuffer = retVal.IdBuffer;
            return retVal.MESReportFailureCreateResult;
        }
        
        public System.Threading.Tasks.Task<BECWCFServiceDLL.MESReportFailureCreateResponse> MESReportFailureCreateAsync(BECWCFServiceDLL.MESReportFailureCreateRequest request) {
            return base.Channel.MESReportFailureCreateAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BECWCFServiceDLL.MESReportFailureAddResponse BECWCFServiceDLL.IBECWCFServiceHost_V5.MESReportFailureAdd(BECWCFServiceDLL.MESReportFailureAddRequest request) {
            return base.Channel.MESReportFailureAdd(request);
        }
        
        public int MESReportFailureAdd(int IdBuffer, string SerialNumber, int IdProcessInLocation, int IdProcessInSide, string LocationFailure, string TypeFailure, string LowerBoundFailure, string UpperBoundFailure, string ActualValueFailure, string TargetFailure, string TimeStamp, ref int EntryCount) {
            BECWCFServiceDLL.MESReportFailureAddRequest inValue = new BECWCFServiceDLL.MESReportFailureAddRequest();
            inValue.IdBuffer = IdBuffer;
            inValue.SerialNumber = SerialNumber;
            inValue.IdProcessInLocation = IdProcessInLocation;
            inValue.IdProcessInSide = IdProcessInSide;
            inValue.LocationFailure = LocationFailure;
            inValue.TypeFailure = TypeFailure;
            inValue.LowerBoundFailure = LowerBoundFailure;
            inValue.UpperBoundFailure = UpperBoundFailure;
            inValue.ActualValueFailure = ActualValueFailure;
            inValue.TargetFailure = TargetFailure;
            inValue.TimeStamp = TimeStamp;
            inValue.EntryCount = EntryCount;
            BECWCFServiceDLL.MESReportFailureAddResponse retVal = ((BECWCFServiceDLL.IBECWCFServiceHost_V5)(this)).MESReportFailureAdd(inValue);
            EntryCount = retVal.EntryCount;
            return retVal.MESReportFailureAddResult;
        }
        
        public System.Threading.Tasks.Task<BECWCFServiceDLL.MESReportFailureAddResponse> MESReportFailureAddAsync(BECWCFServiceDLL.MESReportFailureAddRequest request) {
            return base.Channel.MESReportFailureAddAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BECWCFServiceDLL.MESReportFailureCloseResponse BECWCFServiceDLL.IBECWCFServiceHost_V5.MESReportFailureClose(BECWCFServiceDLL.MESReportFailureCloseRequest request) {
            return base.Channel.MESReportFailureClose(request);
        }
        
        public int MESReportFailureClose(int IdBuffer, ref int EntryCount) {
            BECWCFServiceDLL.MESReportFailureCloseRequest inValue = new BECWCFServiceDLL.MESReportFailureCloseRequest();
            inValue.IdBuffer = IdBuffer;
            inValue.EntryCount = EntryCount;
            BECWCFServiceDLL.MESReportFailureCloseResponse retVal = ((BECWCFServiceDLL.IBECWCFServiceHost_V5)(this)).MESReportFailureClose(inValue);
            EntryCount = retVal.EntryCount;
            return retVal.MESReportFailureCloseResult;
        }
        
        public System.Threading.Tasks.Task<BECWCFServiceDLL.MESReportFailureCloseResponse> MESReportFailureCloseAsync(BECWCFServiceDLL.MESReportFailureCloseRequest request) {
            return base.Channel.MESReportFailureCloseAsync(request);
        }
        
        public int MESReportFailureArray(string IdProductionLine, string IdProductionCapacity, BECWCFServiceDLL.ReportFailure[] ReportFailure) {
            return base.Channel.MESReportFailureArray(IdProductionLine, IdProductionCapacity, ReportFailure);
        }
        
        public System.Threading.Tasks.Task<int> MESReportFailureArrayAsync(string IdProductionLine, string IdProductionCapacity, BECWCFServiceDLL.ReportFailure[] ReportFailure) {
            return base.Channel.MESReportFailureArrayAsync(IdProductionLine, IdProductionCapacity, ReportFailure);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BECWCFServiceDLL.MESReportMaterialCreateResponse BECWCFServiceDLL.IBECWCFServiceHost_V5.MESReportMaterialCreate(BECWCFServiceDLL.MESReportMaterialCreateRequest request) {
            return base.Channel.MESReportMaterialCreate(request);
        }
        
        public int MESReportMaterialCreate(string IdProductionLine, string IdProductionCapacity, ref int IdBuffer) {
            BECWCFServiceDLL.MESReportMaterialCreateRequest inValue = new BECWCFServiceDLL.MESReportMaterialCreateRequest();
            inValue.IdProductionLine = IdProductionLine;
            inValue.IdProductionCapacity = IdProductionCapacity;
            inValue.IdBuffer = IdBuffer;
            BECWCFServiceDLL.MESReportMaterialCreateResponse retVal = ((BECWCFServiceDLL.IBECWCFServiceHost_V5)(this)).MESReportMaterialCreate(inValue);
            IdBuffer = retVal.IdBuffer;
            return retVal.MESReportMaterialCreateResult;
        }
        
        public System.Threading.Tasks.Task<BECWCFServiceDLL.MESReportMaterialCreateResponse> MESReportMaterialCreateAsync(BECWCFServiceDLL.MESReportMaterialCreateRequest request) {
            return base.Channel.MESReportMaterialCreateAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BECWCFServiceDLL.MESReportMaterialAddResponse BECWCFServiceDLL.IBECWCFServiceHost_V5.MESReportMaterialAdd(BECWCFServiceDLL.MESReportMaterialAddRequest request) {
            return base.Channel.MESReportMaterialAdd(request);
        }
        
        public int MESReportMaterialAdd(int IdBuffer, string SerialNumber, int IdProcessInLocation, int IdProcessInSide, string PackagingNumber, string SupplierNumber, int Quantity, string TimeStamp, ref int EntryCount) {
            BECWCFServiceDLL.MESReportMaterialAddRequest inValue = new BECWCFServiceDLL.MESReportMaterialAddRequest();
            inValue.IdBuffer = IdBuffer;
            inValue.SerialNumber = SerialNumber;
            inValue.IdProcessInLocation = IdProcessInLocation;
            inValue.IdProcessInSide = IdProcessInSide;
            inValue.PackagingNumber = PackagingNumber;
            inValue.SupplierNumber = SupplierNumber;
            inValue.Quantity = Quantity;
            inValue.TimeStamp = TimeStamp;
            inValue.EntryCount = EntryCount;
            BECWCFServiceDLL.MESReportMaterialAddResponse retVal = ((BECWCFServiceDLL.IBECWCFServiceHost_V5)(this)).MESReportMaterialAdd(inValue);
            EntryCount = retVal.EntryCount;
            return retVal.MESReportMaterialAddResult;
        }
        
        public System.Threading.Tasks.Task<BECWCFServiceDLL.MESReportMaterialAddResponse> MESReportMaterialAddAsync(BECWCFServiceDLL.MESReportMaterialAddRequest request) {
            return base.Channel.MESReportMaterialAddAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BECWCFServiceDLL.MESReportMaterialCloseResponse BECWCFServiceDLL.IBECWCFServiceHost_V5.MESReportMaterialClose(BECWCFServiceDLL.MESReportMaterialCloseRequest request) {
            return base.Channel.MESReportMaterialClose(request);
        }
        
        public int MESReportMaterialClose(int IdBuffer, ref int EntryCount) {
            BECWCFServiceDLL.MESReportMaterialCloseRequest inValue = new BECWCFServiceDLL.MESReportMaterialCloseRequest();
            inValue.IdBuffer = IdBuffer;
            inValue.EntryCount = EntryCount;
            BECWCFServiceDLL.MESReportMaterialCloseResponse retVal = ((BECWCFServiceDLL.IBECWCFServiceHost_V5)(this)).MESReportMaterialClose(inValue);
            EntryCount = retVal.EntryCount;
            return retVal.MESReportMaterialCloseResult;
        }
        
        public System.Threading.Tasks.Task<BECWCFServiceDLL.MESReportMaterialCloseResponse> MESReportMaterialCloseAsync(BECWCFServiceDLL.MESReportMaterialCloseRequest request) {
            return base.Channel.MESReportMaterialCloseAsync(request);
        }
        
        public int MESReportMaterialArray(string IdProductionLine, string IdProductionCapacity, BECWCFServiceDLL.ReportMaterial[] ReportMaterial) {
            return base.Channel.MESReportMaterialArray(IdProductionLine, IdProductionCapacity, ReportMaterial);
        }
        
        public System.Threading.Tasks.Task<int> MESReportMaterialArrayAsync(string IdProductionLine, string IdProductionCapacity, BECWCFServiceDLL.ReportMaterial[] ReportMaterial) {
            return base.Channel.MESReportMaterialArrayAsync(IdProductionLine, IdProductionCapacity, ReportMaterial);
        }
        
        public int MESReportProduction(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdProcessInSide, string SerialNumber, int ProcessResult) {
            return base.Channel.MESReportProduction(IdProductionLine, IdProductionCapacity, IdProcessInLocation, IdProcessInSide, SerialNumber, ProcessResult);
        }
        
        public System.Threading.Tasks.Task<int> MESReportProductionAsync(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdProcessInSide, string SerialNumber, int ProcessResult) {
            return base.Channel.MESReportProductionAsync(IdProductionLine, IdProductionCapacity, IdProcessInLocation, IdProcessInSide, SerialNumber, ProcessResult);
        }
        
        public int MESReportIncompleteProduction(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdProcessInSide, string SerialNumber, int ProcessResult, int ActualBatchSize) {
            return base.Channel.MESReportIncompleteProduction(IdProductionLine, IdProductionCapacity, IdProcessInLocation, IdProcessInSide, SerialNumber, ProcessResult, ActualBatchSize);
        }
        
        public System.Threading.Tasks.Task<int> MESReportIncompleteProductionAsync(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdProcessInSide, string SerialNumber, int ProcessResult, int ActualBatchSize) {
            return base.Channel.MESReportIncompleteProductionAsync(IdProductionLine, IdProductionCapacity, IdProcessInLocation, IdProcessInSide, SerialNumber, ProcessResult, ActualBatchSize);
        }
        
        public int MESReportStateChange(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdProcessInSide, int PreviousState, int CurrentState, int ReasonForChange, string Timestamp) {
            return base.Channel.MESReportStateChange(IdProductionLine, IdProductionCapacity, IdProcessInLocation, IdProcessInSide, PreviousState, CurrentState, ReasonForChange, Timestamp);
        }
        
        public System.Threading.Tasks.Task<int> MESReportStateChangeAsync(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdProcessInSide, int PreviousState, int CurrentState, int ReasonForChange, string Timestamp) {
            return base.Channel.MESReportStateChangeAsync(IdProductionLine, IdProductionCapacity, IdProcessInLocation, IdProcessInSide, PreviousState, CurrentState, ReasonForChange, Timestamp);
        }
        
        public int MESResetLot(string Lotnumber) {
            return base.Channel.MESResetLot(Lotnumber);
        }
        
        public System.Threading.Tasks.Task<int> MESResetLotAsync(string Lotnumber) {
            return base.Channel.MESResetLotAsync(Lotnumber);
        }
        
        public int MESResetMaterial(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdSetupLocation) {
            return base.Channel.MESResetMaterial(IdProductionLine, IdProductionCapacity, IdProcessInLocation, IdSetupLocation);
        }
        
        public System.Threading.Tasks.Task<int> MESResetMaterialAsync(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdSetupLocation) {
            return base.Channel.MESResetMaterialAsync(IdProductionLine, IdProductionCapacity, IdProcessInLocation, IdSetupLocation);
        }
        
        public int MESSetupMaterial(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdSetupLocation, string PackingNumber, string SupplierNumber) {
            return base.Channel.MESSetupMaterial(IdProductionLine, IdProductionCapacity, IdProcessInLocation, IdSetupLocation, PackingNumber, SupplierNumber);
        }
        
        public System.Threading.Tasks.Task<int> MESSetupMaterialAsync(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdSetupLocation, string PackingNumber, string SupplierNumber) {
            return base.Channel.MESSetupMaterialAsync(IdProductionLine, IdProductionCapacity, IdProcessInLocation, IdSetupLocation, PackingNumber, SupplierNumber);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BECWCFServiceDLL.MESQueryDataResponse BECWCFServiceDLL.IBECWCFServiceHost_V5.MESQueryData(BECWCFServiceDLL.MESQueryDataRequest request) {
            return base.Channel.MESQueryData(request);
        }
        
        public int MESQueryData(string IdProductionLine, string IdProductionCapacity, string SerialNumber, string IDProcessData, ref string DataValue, ref string DataUnit) {
            BECWCFServiceDLL.MESQueryDataRequest inValue = new BECWCFServiceDLL.MESQueryDataRequest();
            inValue.IdProductionLine = IdProductionLine;
            inValue.IdProductionCapacity = IdProductionCapacity;
            inValue.SerialNumber = SerialNumber;
            inValue.IDProcessData = IDProcessData;
            inValue.DataValue = DataValue;
            inValue.DataUnit = DataUnit;
            BECWCFServiceDLL.MESQueryDataResponse retVal = ((BECWCFServiceDLL.IBECWCFServiceHost_V5)(this)).MESQueryData(inValue);
            DataValue = retVal.DataValue;
            DataUnit = retVal.DataUnit;
            return retVal.MESQueryDataResult;
        }
        
        public System.Threading.Tasks.Task<BECWCFServiceDLL.MESQueryDataResponse> MESQueryDataAsync(BECWCFServiceDLL.MESQueryDataRequest request) {
            return base.Channel.MESQueryDataAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BECWCFServiceDLL.MESReportPseudoFailureCreateResponse BECWCFServiceDLL.IBECWCFServiceHost_V5.MESReportPseudoFailureCreate(BECWCFServiceDLL.MESReportPseudoFailureCreateRequest request) {
            return base.Channel.MESReportPseudoFailureCreate(request);
        }
        
        public int MESReportPseudoFailureCreate(string IdProductionLine, string IdProductionCapacity, ref int IdBuffer) {
            BECWCFServiceDLL.MESReportPseudoFailureCreateRequest inValue = new BECWCFServiceDLL.MESReportPseudoFailureCreateRequest();
            inValue.IdProductionLine = IdProductionLine;
            inValue.IdProductionCapacity = IdProductionCapacity;
            inValue.IdBuffer = IdBuffer;
            BECWCFServiceDLL.MESReportPseudoFailureCreateResponse retVal = ((BECWCFServiceDLL.IBECWCFServiceHost_V5)(this)).MESReportPseudoFailureCreate(inValue);
            IdBuffer = retVal.IdBuffer;
            return retVal.MESReportPseudoFailureCreateResult;
        }
        
        public System.Threading.Tasks.Task<BECWCFServiceDLL.MESReportPseudoFailureCreateResponse> MESReportPseudoFailureCreateAsync(BECWCFServiceDLL.MESReportPseudoFailureCreateRequest request) {
            return base.Channel.MESReportPseudoFailureCreateAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BECWCFServiceDLL.MESReportPseudoFailureAddResponse BECWCFServiceDLL.IBECWCFServiceHost_V5.MESReportPseudoFailureAdd(BECWCFServiceDLL.MESReportPseudoFailureAddRequest request) {
            return base.Channel.MESReportPseudoFailureAdd(request);
        }
        
        public int MESReportPseudoFailureAdd(int IdBuffer, string SerialNumber, int IdProcessInLocation, int IdProcessInSide, string LocationFailure, string TypeFailure, string LowerBoundFailure, string UpperBoundFailure, string ActualValueFailure, string TargetFailure, string TimeStamp, ref int EntryCount) {
            BECWCFServiceDLL.MESReportPseudoFailureAddRequest inValue = new BECWCFServiceDLL.MESReportPseudoFailureAddRequest();
            inValue.IdBuffer = IdBuffer;
            inValue.SerialNumber = SerialNumber;
            inValue.IdProcessInLocation = IdProcessInLocation;
            inValue.IdProcessInSide = IdProcessInSide;
            inValue.LocationFailure = LocationFailure;
            inValue.TypeFailure = TypeFailure;
            inValue.LowerBoundFailure = LowerBoundFailure;
            inValue.UpperBoundFailure = UpperBoundFailure;
            inValue.ActualValueFailure = ActualValueFailure;
            inValue.TargetFailure = TargetFailure;
            inValue.TimeStamp = TimeStamp;
            inValue.EntryCount = EntryCount;
            BECWCFServiceDLL.MESReportPseudoFailureAddResponse retVal = ((BECWCFServiceDLL.IBECWCFServiceHost_V5)(this)).MESReportPseudoFailureAdd(inValue);
            EntryCount = retVal.EntryCount;
            return retVal.MESReportPseudoFailureAddResult;
        }
        
        public System.Threading.Tasks.Task<BECWCFServiceDLL.MESReportPseudoFailureAddResponse> MESReportPseudoFailureAddAsync(BECWCFServiceDLL.MESReportPseudoFailureAddRequest request) {
            return base.Channel.MESReportPseudoFailureAddAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BECWCFServiceDLL.MESReportPseudoFailureCloseResponse BECWCFServiceDLL.IBECWCFServiceHost_V5.MESReportPseudoFailureClose(BECWCFServiceDLL.MESReportPseudoFailureCloseRequest request) {
            return base.Channel.MESReportPseudoFailureClose(request);
        }
        
        public int MESReportPseudoFailureClose(int IdBuffer, ref int EntryCount) {
            BECWCFServiceDLL.MESReportPseudoFailureCloseRequest inValue = new BECWCFServiceDLL.MESReportPseudoFailureCloseRequest();
            inValue.IdBuffer = IdBuffer;
            inValue.EntryCount = EntryCount;
            BECWCFServiceDLL.MESReportPseudoFailureCloseResponse retVal = ((BECWCFServiceDLL.IBECWCFServiceHost_V5)(this)).MESReportPseudoFailureClose(inValue);
            EntryCount = retVal.EntryCount;
            return retVal.MESReportPseudoFailureCloseResult;
        }
        
        public System.Threading.Tasks.Task<BECWCFServiceDLL.MESReportPseudoFailureCloseResponse> MESReportPseudoFailureCloseAsync(BECWCFServiceDLL.MESReportPseudoFailureCloseRequest request) {
            return base.Channel.MESReportPseudoFailureCloseAsync(request);
        }
        
        public int MESReportPseudoFailureArray(string IdProductionLine, string IdProductionCapacity, BECWCFServiceDLL.ReportFailure[] ReportFailure) {
            return base.Channel.MESReportPseudoFailureArray(IdProductionLine, IdProductionCapacity, ReportFailure);
        }
        
        public System.Threading.Tasks.Task<int> MESReportPseudoFailureArrayAsync(string IdProductionLine, string IdProductionCapacity, BECWCFServiceDLL.ReportFailure[] ReportFailure) {
            return base.Channel.MESReportPseudoFailureArrayAsync(IdProductionLine, IdProductionCapacity, ReportFailure);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BECWCFServiceDLL.MESQueryProductionXMLResponse BECWCFServiceDLL.IBECWCFServiceHost_V5.MESQueryProductionXML(BECWCFServiceDLL.MESQueryProductionXMLRequest request) {
            return base.Channel.MESQueryProductionXML(request);
        }
        
        public int MESQueryProductionXML(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdProcessInSide, string SerialNumber, ref string XMLdata) {
            BECWCFServiceDLL.MESQueryProductionXMLRequest inValue = new BECWCFServiceDLL.MESQueryProductionXMLRequest();
            inValue.IdProductionLine = IdProductionLine;
            inValue.IdProductionCapacity = IdProductionCapacity;
            inValue.IdProcessInLocation = IdProcessInLocation;
            inValue.IdProcessInSide = IdProcessInSide;
            inValue.SerialNumber = SerialNumber;
            inValue.XMLdata = XMLdata;
            BECWCFServiceDLL.MESQueryProductionXMLResponse retVal = ((BECWCFServiceDLL.IBECWCFServiceHost_V5)(this)).MESQueryProductionXML(inValue);
            XMLdata = retVal.XMLdata;
            return retVal.MESQueryProductionXMLResult;
        }
        
        public System.Threading.Tasks.Task<BECWCFServiceDLL.MESQueryProductionXMLResponse> MESQueryProductionXMLAsync(BECWCFServiceDLL.MESQueryProductionXMLRequest request) {
            return base.Channel.MESQueryProductionXMLAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BECWCFServiceDLL.MESSetupMaterialQuantityResponse BECWCFServiceDLL.IBECWCFServiceHost_V5.MESSetupMaterialQuantity(BECWCFServiceDLL.MESSetupMaterialQuantityRequest request) {
            return base.Channel.MESSetupMaterialQuantity(request);
        }
        
        public int MESSetupMaterialQuantity(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdSetupLocation, string PackingNumber, string SupplierNumber, float SetupQuantity, ref string RawMaterial) {
            BECWCFServiceDLL.MESSetupMaterialQuantityRequest inValue = new BECWCFServiceDLL.MESSetupMaterialQuantityRequest();
            inValue.IdProductionLine = IdProductionLine;
            inValue.IdProductionCapacity = IdProductionCapacity;
            inValue.IdProcessInLocation = IdProcessInLocation;
            inValue.IdSetupLocation = IdSetupLocation;
            inValue.PackingNumber = PackingNumber;
            inValue.SupplierNumber = SupplierNumber;
            inValue.SetupQuantity = SetupQuantity;
            inValue.RawMaterial = RawMaterial;
            BECWCFServiceDLL.MESSetupMaterialQuantityResponse retVal = ((BECWCFServiceDLL.IBECWCFServiceHost_V5)(this)).MESSetupMaterialQuantity(inValue);
            RawMaterial = retVal.RawMaterial;
            return retVal.MESSetupMaterialQuantityResult;
        }
        
        public System.Threading.Tasks.Task<BECWCFServiceDLL.MESSetupMaterialQuantityResponse> MESSetupMaterialQuantityAsync(BECWCFServiceDLL.MESSetupMaterialQuantityRequest request) {
            return base.Channel.MESSetupMaterialQuantityAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BECWCFServiceDLL.MESQueryMachineStatusXMLResponse BECWCFServiceDLL.IBECWCFServiceHost_V5.MESQueryMachineStatusXML(BECWCFServiceDLL.MESQueryMachineStatusXMLRequest request) {
            return base.Channel.MESQueryMachineStatusXML(request);
        }
        
        public int MESQueryMachineStatusXML(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, ref string XMLdata) {
            BECWCFServiceDLL.MESQueryMachineStatusXMLRequest inValue = new BECWCFServiceDLL.MESQueryMachineStatusXMLRequest();
            inValue.IdProductionLine = IdProductionLine;
            inValue.IdProductionCapacity = IdProductionCapacity;
            inValue.IdProcessInLocation = IdProcessInLocation;
            inValue.XMLdata = XMLdata;
            BECWCFServiceDLL.MESQueryMachineStatusXMLResponse retVal = ((BECWCFServiceDLL.IBECWCFServiceHost_V5)(this)).MESQueryMachineStatusXML(inValue);
            XMLdata = retVal.XMLdata;
            return retVal.MESQueryMachineStatusXMLResult;
        }
        
        public System.Threading.Tasks.Task<BECWCFServiceDLL.MESQueryMachineStatusXMLResponse> MESQueryMachineStatusXMLAsync(BECWCFServiceDLL.MESQueryMachineStatusXMLRequest request) {
            return base.Channel.MESQueryMachineStatusXMLAsync(request);
        }
        
        public int MESMoveToCarrier(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, string SerialNumber, string CarrierNumber, int PosInCarrier) {
            return base.Channel.MESMoveToCarrier(IdProductionLine, IdProductionCapacity, IdProcessInLocation, SerialNumber, CarrierNumber, PosInCarrier);
        }
        
        public System.Threading.Tasks.Task<int> MESMoveToCarrierAsync(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, string SerialNumber, string CarrierNumber, int PosInCarrier) {
            return base.Channel.MESMoveToCarrierAsync(IdProductionLine, IdProductionCapacity, IdProcessInLocation, SerialNumber, CarrierNumber, PosInCarrier);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BECWCFServiceDLL.MESMoveFromCarrierResponse BECWCFServiceDLL.IBECWCFServiceHost_V5.MESMoveFromCarrier(BECWCFServiceDLL.MESMoveFromCarrierRequest request) {
            return base.Channel.MESMoveFromCarrier(request);
        }
        
        public int MESMoveFromCarrier(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, string SerialNumber, string CarrierNumber, ref int PosInCarrier) {
            BECWCFServiceDLL.MESMoveFromCarrierRequest inValue = new BECWCFServiceDLL.MESMoveFromCarrierRequest();
            inValue.IdProductionLine = IdProductionLine;
            inValue.IdProductionCapacity = IdProductionCapacity;
            inValue.IdProcessInLocation = IdProcessInLocation;
            inValue.SerialNumber = SerialNumber;
            inValue.CarrierNumber = CarrierNumber;
            inValue.PosInCarrier = PosInCarrier;
            BECWCFServiceDLL.MESMoveFromCarrierResponse retVal = ((BECWCFServiceDLL.IBECWCFServiceHost_V5)(this)).MESMoveFromCarrier(inValue);
            PosInCarrier = retVal.PosInCarrier;
            return retVal.MESMoveFromCarrierResult;
        }
        
        public System.Threading.Tasks.Task<BECWCFServiceDLL.MESMoveFromCarrierResponse> MESMoveFromCarrierAsync(BECWCFServiceDLL.MESMoveFromCarrierRequest request) {
            return base.Channel.MESMoveFromCarrierAsync(request);
        }
        
        public int MESResetCarrier(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, string CarrierNumber, int PosInCarrier) {
            return base.Channel.MESResetCarrier(IdProductionLine, IdProductionCapacity, IdProcessInLocation, CarrierNumber, PosInCarrier);
        }
        
        public System.Threading.Tasks.Task<int> MESResetCarrierAsync(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, string CarrierNumber, int PosInCarrier) {
            return base.Channel.MESResetCarrierAsync(IdProductionLine, IdProductionCapacity, IdProcessInLocation, CarrierNumber, PosInCarrier);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BECWCFServiceDLL.MESGenerateSerialXMLResponse BECWCFServiceDLL.IBECWCFServiceHost_V5.MESGenerateSerialXML(BECWCFServiceDLL.MESGenerateSerialXMLRequest request) {
            return base.Channel.MESGenerateSerialXML(request);
        }
        
        public int MESGenerateSerialXML(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, ref string SerialNumber, ref string XMLdata) {
            BECWCFServiceDLL.MESGenerateSerialXMLRequest inValue = new BECWCFServiceDLL.MESGenerateSerialXMLRequest();
            inValue.IdProductionLine = IdProductionLine;
            inValue.IdProductionCapacity = IdProductionCapacity;
            inValue.IdProcessInLocation = IdProcessInLocation;
            inValue.SerialNumber = SerialNumber;
            inValue.XMLdata = XMLdata;
            BECWCFServiceDLL.MESGenerateSerialXMLResponse retVal = ((BECWCFServiceDLL.IBECWCFServiceHost_V5)(this)).MESGenerateSerialXML(inValue);
            SerialNumber = retVal.SerialNumber;
            XMLdata = retVal.XMLdata;
            return retVal.MESGenerateSerialXMLResult;
        }
        
        public System.Threading.Tasks.Task<BECWCFServiceDLL.MESGenerateSerialXMLResponse> MESGenerateSerialXMLAsync(BECWCFServiceDLL.MESGenerateSerialXMLRequest request) {
            return base.Channel.MESGenerateSerialXMLAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BECWCFServiceDLL.MESQueryDataXMLResponse BECWCFServiceDLL.IBECWCFServiceHost_V5.MESQueryDataXML(BECWCFServiceDLL.MESQueryDataXMLRequest request) {
            return base.Channel.MESQueryDataXML(request);
        }
        
        public int MESQueryDataXML(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, string SerialNumber, string IDProcessData, ref string XMLdata) {
            BECWCFServiceDLL.MESQueryDataXMLRequest inValue = new BECWCFServiceDLL.MESQueryDataXMLRequest();
            inValue.IdProductionLine = IdProductionLine;
            inValue.IdProductionCapacity = IdProductionCapacity;
            inValue.IdProcessInLocation = IdProcessInLocation;
            inValue.SerialNumber = SerialNumber;
            inValue.IDProcessData = IDProcessData;
            inValue.XMLdata = XMLdata;
            BECWCFServiceDLL.MESQueryDataXMLResponse retVal = ((BECWCFServiceDLL.IBECWCFServiceHost_V5)(this)).MESQueryDataXML(inValue);
            XMLdata = retVal.XMLdata;
            return retVal.MESQueryDataXMLResult;
        }
        
        public System.Threading.Tasks.Task<BECWCFServiceDLL.MESQueryDataXMLResponse> MESQueryDataXMLAsync(BECWCFServiceDLL.MESQueryDataXMLRequest request) {
            return base.Channel.MESQueryDataXMLAsync(request);
        }


        public int MESSetupExternalMaterial(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdSetupLocation, string RawMaterial, string PackingNumber, string BatchNumber, float SetupQuantity, string StockInTime, string ExpireTime)
        {
            return base.Channel.MESSetupExternalMaterial(IdProductionLine, IdProductionCapacity, IdProcessInLocation, IdSetupLocation, RawMaterial, PackingNumber, BatchNumber, SetupQuantity, StockInTime, ExpireTime);
        }
        
        public System.Threading.Tasks.Task<int> MESSetupExternalMaterialAsync(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdSetupLocation, string RawMaterial, string PackingNumber, string BatchNumber, float SetupQuantity, string StockInTime, string ExpireTime)
        {
            return base.Channel.MESSetupExternalMaterialAsync(IdProductionLine, IdProductionCapacity, IdProcessInLocation, IdSetupLocation, RawMaterial, PackingNumber, BatchNumber, SetupQuantity, StockInTime, ExpireTime);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BECWCFServiceDLL.MESReportExternalMaterialCreateResponse BECWCFServiceDLL.IBECWCFServiceHost_V5.MESReportExternalMaterialCreate(BECWCFServiceDLL.MESReportExternalMaterialCreateRequest request)
        {
            return base.Channel.MESReportExternalMaterialCreate(request);
        }

        public int MESReportExternalMaterialCreate(string IdProductionLine, string IdProductionCapacity, ref int IdBuffer)
        {
            BECWCFServiceDLL.MESReportExternalMaterialCreateRequest inValue = new BECWCFServiceDLL.MESReportExternalMaterialCreateRequest();
            inValue.IdProductionLine = IdProductionLine;
            inValue.IdProductionCapacity = IdProductionCapacity;
            inValue.IdBuffer = IdBuffer;
            BECWCFServiceDLL.MESReportExternalMaterialCreateResponse retVal = ((BECWCFServiceDLL.IBECWCFServiceHost_V5)(this)).MESReportExternalMaterialCreate(inValue);
            IdBuffer = retVal.IdBuffer;
            return retVal.MESReportExternalMaterialCreateResult;
        }

        public System.Threading.Tasks.Task<BECWCFServiceDLL.MESReportExternalMaterialCreateResponse> MESReportExternalMaterialCreateAsync(BECWCFServiceDLL.MESReportExternalMaterialCreateRequest request)
        {
            return base.Channel.MESReportExternalMaterialCreateAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BECWCFServiceDLL.MESReportExternalMaterialAddResponse BECWCFServiceDLL.IBECWCFServiceHost_V5.MESReportExternalMaterialAdd(BECWCFServiceDLL.MESReportExternalMaterialAddRequest request)
        {
            return base.Channel.MESReportExternalMaterialAdd(request);
        }

        public int MESReportExternalMaterialAdd(int IdBuffer, string SerialNumber, int IdProcessInLocation, int IdProcessInSide, string RawMaterial, string PackagingNumber, int Quantity, string TimeStamp, ref int EntryCount)
        {
            BECWCFServiceDLL.MESReportExternalMaterialAddRequest inValue = new BECWCFServiceDLL.MESReportExternalMaterialAddRequest();
            inValue.IdBuffer = IdBuffer;
            inValue.SerialNumber = SerialNumber;
            inValue.IdProcessInLocation = IdProcessInLocation;
            inValue.IdProcessInSide = IdProcessInSide;
            inValue.RawMaterial = RawMaterial;
            inValue.PackagingNumber = PackagingNumber;
            inValue.Quantity = Quantity;
            inValue.TimeStamp = TimeStamp;
            inValue.EntryCount = EntryCount;
            BECWCFServiceDLL.MESReportExternalMaterialAddResponse retVal = ((BECWCFServiceDLL.IBECWCFServiceHost_V5)(this)).MESReportExternalMaterialAdd(inValue);
            EntryCount = retVal.EntryCount;
            return retVal.MESReportExternalMaterialAddResult;
        }

        public System.Threading.Tasks.Task<BECWCFServiceDLL.MESReportExternalMaterialAddResponse> MESReportExternalMaterialAddAsync(BECWCFServiceDLL.MESReportExternalMaterialAddRequest request)
        {
            return base.Channel.MESReportExternalMaterialAddAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BECWCFServiceDLL.MESReportExternalMaterialCloseResponse BECWCFServiceDLL.IBECWCFServiceHost_V5.MESReportExternalMaterialClose(BECWCFServiceDLL.MESReportExternalMaterialCloseRequest request)
        {
            return base.Channel.MESReportExternalMaterialClose(request);
        }

        public int MESReportExternalMaterialClose(int IdBuffer, ref int EntryCount)
        {
            BECWCFServiceDLL.MESReportExternalMaterialCloseRequest inValue = new BECWCFServiceDLL.MESReportExternalMaterialCloseRequest();
            inValue.IdBuffer = IdBuffer;
            inValue.EntryCount = EntryCount;
            BECWCFServiceDLL.MESReportExternalMaterialCloseResponse retVal = ((BECWCFServiceDLL.IBECWCFServiceHost_V5)(this)).MESReportExternalMaterialClose(inValue);
            EntryCount = retVal.EntryCount;
            return retVal.MESReportExternalMaterialCloseResult;
        }

        public System.Threading.Tasks.Task<BECWCFServiceDLL.MESReportExternalMaterialCloseResponse> MESReportExternalMaterialCloseAsync(BECWCFServiceDLL.MESReportExternalMaterialCloseRequest request)
        {
            return base.Channel.MESReportExternalMaterialCloseAsync(request);
        }

        public int MESReportExternalMaterialArray(string IdProductionLine, string IdProductionCapacity, BECWCFServiceDLL.ReportExternalMaterial[] ReportExternalMaterial)
        {
            return base.Channel.MESReportExternalMaterialArray(IdProductionLine, IdProductionCapacity, ReportExternalMaterial);
        }

        public System.Threading.Tasks.Task<int> MESReportExternalMaterialArrayAsync(string IdProductionLine, string IdProductionCapacity, BECWCFServiceDLL.ReportExternalMaterial[] ReportExternalMaterial)
        {
            return base.Channel.MESReportExternalMaterialArrayAsync(IdProductionLine, IdProductionCapacity, ReportExternalMaterial);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BECWCFServiceDLL.MESGetCustomerSerialNumberResponse BECWCFServiceDLL.IBECWCFServiceHost_V5.MESGetCustomerSerialNumber(BECWCFServiceDLL.MESGetCustomerSerialNumberRequest request)
        {
            return base.Channel.MESGetCustomerSerialNumber(request);
        }

        public int MESGetCustomerSerialNumber(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, string SerialNumber, ref string CustomerSerialNumber)
        {
            BECWCFServiceDLL.MESGetCustomerSerialNumberRequest inValue = new BECWCFServiceDLL.MESGetCustomerSerialNumberRequest();
            inValue.IdProductionLine = IdProductionLine;
            inValue.IdProductionCapacity = IdProductionCapacity;
            inValue.IdProcessInLocation = IdProcessInLocation;
            inValue.SerialNumber = SerialNumber;
            inValue.CustomerSerialNumber = CustomerSerialNumber;
            BECWCFServiceDLL.MESGetCustomerSerialNumberResponse retVal = ((BECWCFServiceDLL.IBECWCFServiceHost_V5)(this)).MESGetCustomerSerialNumber(inValue);
            CustomerSerialNumber = retVal.CustomerSerialNumber;
            return retVal.MESGetCustomerSerialNumberResult;
        }

        public System.Threading.Tasks.Task<BECWCFServiceDLL.MESGetCustomerSerialNumberResponse> MESGetCustomerSerialNumberAsync(BECWCFServiceDLL.MESGetCustomerSerialNumberRequest request)
        {
            return base.Channel.MESGetCustomerSerialNumberAsync(request);
        }

        public int MESPrintLabel(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, string SerialNumber, string PrintProcessorName, string PrinterName, string Label, string PrintData)
        {
            return base.Channel.MESPrintLabel(IdProductionLine, IdProductionCapacity, IdProcessInLocation, SerialNumber, PrintProcessorName, PrinterName, Label, PrintData);
        }

        public System.Threading.Tasks.Task<int> MESPrintLabelAsync(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, string SerialNumber, string PrintProcessorName, string PrinterName, string Label, string PrintData)
        {
            return base.Channel.MESPrintLabelAsync(IdProductionLine, IdProductionCapacity, IdProcessInLocation, SerialNumber, PrintProcessorName, PrinterName, Label, PrintData);
        }
    }
}
