using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Threading.Tasks;

namespace BECWCFServiceDLL
{
    using System.Xml.Serialization;
    using System;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName = "IBECWCFServiceHost_V5")]
    public interface IBECWCFServiceHost_V5
    {

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESInitCapacity", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESInitCapacityResponse")]
		int MESInitCapacity(string IdProductionLine, string IdProductionCapacity);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESInitCapacity", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESInitCapacityResponse")]
        System.Threading.Tasks.Task<int> MESInitCapacityAsync(string IdProductionLine, string IdProductionCapacity);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESInitInterface", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESInitInterfaceResponse")]
		MESInitInterfaceResponse MESInitInterface(MESInitInterfaceRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESInitInterface", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESInitInterfaceResponse")]
        System.Threading.Tasks.Task<MESInitInterfaceResponse> MESInitInterfaceAsync(MESInitInterfaceRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESGenerateSerial", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESGenerateSerialResponse")]
		MESGenerateSerialResponse MESGenerateSerial(MESGenerateSerialRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESGenerateSerial", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESGenerateSerialResponse")]
        System.Threading.Tasks.Task<MESGenerateSerialResponse> MESGenerateSerialAsync(MESGenerateSerialRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESGetNow", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESGetNowResponse")]
		MESGetNowResponse MESGetNow(MESGetNowRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESGetNow", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESGetNowResponse")]
        System.Threading.Tasks.Task<MESGetNowResponse> MESGetNowAsync(MESGetNowRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESGetResidueOfProducts", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESGetResidueOfProductsResponse")]
		MESGetResidueOfProductsResponse MESGetResidueOfProducts(MESGetResidueOfProductsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESGetResidueOfProducts", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESGetResidueOfProductsResponse")]
        System.Threading.Tasks.Task<MESGetResidueOfProductsResponse> MESGetResidueOfProductsAsync(MESGetResidueOfProductsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESMergeSerial", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESMergeSerialResponse")]
        int MESMergeSerial(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdProcessInSide, string SNMainPart,
            string SNLowerPart, int EnableControl);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESMergeSerial", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESMergeSerialResponse")]
        System.Threading.Tasks.Task<int> MESMergeSerialAsync(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdProcessInSide, string SNMainPart,
            string SNLowerPart, int EnableControl);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESMoveFromLot", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESMoveFromLotResponse")]
        int MESMoveFromLot(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, string SerialNumber, string LotNumber);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESMoveFromLot", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESMoveFromLotResponse")]
        System.Threading.Tasks.Task<int> MESMoveFromLotAsync(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, string SerialNumber, string LotNumber);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESMoveToLot", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESMoveToLotResponse")]
        int MESMoveToLot(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, string SerialNumber, string LotNumber);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESMoveToLot", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESMoveToLotResponse")]
        System.Threading.Tasks.Task<int> MESMoveToLotAsync(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, string SerialNumber, string LotNumber);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESQueryProductionData", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESQueryProductionDataResponse")]
		MESQueryProductionDataResponse MESQueryProductionData(MESQueryProductionDataRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESQueryProductionData", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESQueryProductionDataResponse")]
        System.Threading.Tasks.Task<MESQueryProductionDataResponse> MESQueryProductionDataAsync(MESQueryProductionDataRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESQueryProduction", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESQueryProductionResponse")]
        MESQueryProductionResponse MESQueryProduction(MESQueryProductionRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESQueryProduction", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESQueryProductionResponse")]
        System.Threading.Tasks.Task<MESQueryProductionResponse> MESQueryProductionAsync(MESQueryProductionRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESQueryProductionItem", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESQueryProductionItemResponse")]
        MESQueryProductionItemResponse MESQueryProductionItem(MESQueryProductionItemRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESQueryProductionItem", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESQueryProductionItemResponse")]
        System.Threading.Tasks.Task<MESQueryProductionItemResponse> MESQueryProductionItemAsync(MESQueryProductionItemRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportDataCreate", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportDataCreateResponse")]
		MESReportDataCreateResponse MESReportDataCreate(MESReportDataCreateRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportDataCreate", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportDataCreateResponse")]
        System.Threading.Tasks.Task<MESReportDataCreateResponse> MESReportDataCreateAsync(MESReportDataCreateRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportDataAdd", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportDataAddResponse")]
        MESReportDataAddResponse MESReportDataAdd(MESReportDataAddRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportDataAdd", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportDataAddResponse")]
        System.Threading.Tasks.Task<MESReportDataAddResponse> MESReportDataAddAsync(MESReportDataAddRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportDataClose", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportDataCloseResponse")]
		MESReportDataCloseResponse MESReportDataClose(MESReportDataCloseRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportDataClose", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportDataCloseResponse")]
        System.Threading.Tasks.Task<MESReportDataCloseResponse> MESReportDataCloseAsync(MESReportDataCloseRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportDataArray", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportDataArrayResponse")]
        int MESReportDataArray(string IdProductionLine, string IdProductionCapacity, BECWCFServiceDLL.ReportData[] ReportData);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportDataArray", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportDataArrayResponse")]
        System.Threading.Tasks.Task<int> MESReportDataArrayAsync(string IdProductionLine, string IdProductionCapacity, BECWCFServiceDLL.ReportData[] ReportData);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportFailureCreate", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportFailureCreateResponse")]
		MESReportFailureCreateResponse MESReportFailureCreate(MESReportFailureCreateRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportFailureCreate", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportFailureCreateResponse")]
        System.Threading.Tasks.Task<MESReportFailureCreateResponse> MESReportFailureCreateAsync(MESReportFailureCreateRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportFailureAdd", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportFailureAddResponse")]
        MESReportFailureAddResponse MESReportFailureAdd(MESReportFailureAddRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportFailureAdd", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportFailureAddResponse")]
        System.Threading.Tasks.Task<MESReportFailureAddResponse> MESReportFailureAddAsync(MESReportFailureAddRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportFailureClose", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportFailureCloseResponse")]
		MESReportFailureCloseResponse MESReportFailureClose(MESReportFailureCloseRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportFailureClose", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportFailureCloseResponse")]
        System.Threading.Tasks.Task<MESReportFailureCloseResponse> MESReportFailureCloseAsync(MESReportFailureCloseRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportFailureArray", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportFailureArrayResponse")]
        int MESReportFailureArray(string IdProductionLine, string IdProductionCapacity, BECWCFServiceDLL.ReportFailure[] ReportFailure);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportFailureArray", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportFailureArrayResponse")]
        System.Threading.Tasks.Task<int> MESReportFailureArrayAsync(string IdProductionLine, string IdProductionCapacity, BECWCFServiceDLL.ReportFailure[] ReportFailure);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportMaterialCreate", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportMaterialCreateResponse")]
		MESReportMaterialCreateResponse MESReportMaterialCreate(MESReportMaterialCreateRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportMaterialCreate", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportMaterialCreateResponse")]
        System.Threading.Tasks.Task<MESReportMaterialCreateResponse> MESReportMaterialCreateAsync(MESReportMaterialCreateRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportMaterialAdd", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportMaterialAddResponse")]
        MESReportMaterialAddResponse MESReportMaterialAdd(MESReportMaterialAddRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportMaterialAdd", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportMaterialAddResponse")]
        System.Threading.Tasks.Task<MESReportMaterialAddResponse> MESReportMaterialAddAsync(MESReportMaterialAddRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportMaterialClose", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportMaterialCloseResponse")]
		MESReportMaterialCloseResponse MESReportMaterialClose(MESReportMaterialCloseRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportMaterialClose", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportMaterialCloseResponse")]
        System.Threading.Tasks.Task<MESReportMaterialCloseResponse> MESReportMaterialCloseAsync(MESReportMaterialCloseRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportMaterialArray", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportMaterialArrayResponse")]
        int MESReportMaterialArray(string IdProductionLine, string IdProductionCapacity, BECWCFServiceDLL.ReportMaterial[] ReportMaterial);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportMaterialArray", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportMaterialArrayResponse")]
        System.Threading.Tasks.Task<int> MESReportMaterialArrayAsync(string IdProductionLine, string IdProductionCapacity, BECWCFServiceDLL.ReportMaterial[] ReportMaterial);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportProduction", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportProductionResponse")]
        int MESReportProduction(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdProcessInSide, string SerialNumber, int ProcessResult);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportProduction", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportProductionResponse")]
        System.Threading.Tasks.Task<int> MESReportProductionAsync(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdProcessInSide, string SerialNumber, int ProcessResult);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportIncompleteProduction", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportIncompleteProductionResponse")]
        int MESReportIncompleteProduction(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdProcessInSide, string SerialNumber, int ProcessResult, int ActualBatchSize);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportIncompleteProduction", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportIncompleteProductionResponse")]
        System.Threading.Tasks.Task<int> MESReportIncompleteProductionAsync(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdProcessInSide, string SerialNumber, int ProcessResult, int ActualBatchSize);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportStateChange", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportStateChangeResponse")]
        int MESReportStateChange(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdProcessInSide, int PreviousState,
            int CurrentState, int ReasonForChange, string Timestamp);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportStateChange", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportStateChangeResponse")]
        System.Threading.Tasks.Task<int> MESReportStateChangeAsync(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdProcessInSide, int PreviousState,
            int CurrentState, int ReasonForChange, string Timestamp);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESResetLot", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESResetLotResponse")]
        int MESResetLot(string Lotnumber);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESResetLot", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESResetLotResponse")]
        System.Threading.Tasks.Task<int> MESResetLotAsync(string Lotnumber);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESResetMaterial", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESResetMaterialResponse")]
        int MESResetMaterial(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdSetupLocation);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESResetMaterial", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESResetMaterialResponse")]
        System.Threading.Tasks.Task<int> MESResetMaterialAsync(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdSetupLocation);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESSetupMaterial", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESSetupMaterialResponse")]
        int MESSetupMaterial(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdSetupLocation, string PackingNumber, string SupplierNumber);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESSetupMaterial", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESSetupMaterialResponse")]
        System.Threading.Tasks.Task<int> MESSetupMaterialAsync(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdSetupLocation, string PackingNumber, string SupplierNumber);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESQueryData", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESQueryDataResponse")]
        MESQueryDataResponse MESQueryData(MESQueryDataRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESQueryData", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESQueryDataResponse")]
        System.Threading.Tasks.Task<MESQueryDataResponse> MESQueryDataAsync(MESQueryDataRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportPseudoFailureCreate", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportPseudoFailureCreateResponse")]
		MESReportPseudoFailureCreateResponse MESReportPseudoFailureCreate(MESReportPseudoFailureCreateRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportPseudoFailureCreate", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportPseudoFailureCreateResponse")]
        System.Threading.Tasks.Task<MESReportPseudoFailureCreateResponse> MESReportPseudoFailureCreateAsync(MESReportPseudoFailureCreateRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportPseudoFailureAdd", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportPseudoFailureAddResponse")]
		MESReportPseudoFailureAddResponse MESReportPseudoFailureAdd(MESReportPseudoFailureAddRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportPseudoFailureAdd", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportPseudoFailureAddResponse")]
        System.Threading.Tasks.Task<MESReportPseudoFailureAddResponse> MESReportPseudoFailureAddAsync(MESReportPseudoFailureAddRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportPseudoFailureClose", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportPseudoFailureCloseResponse")]
		MESReportPseudoFailureCloseResponse MESReportPseudoFailureClose(MESReportPseudoFailureCloseRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportPseudoFailureClose", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportPseudoFailureCloseResponse")]
        System.Threading.Tasks.Task<MESReportPseudoFailureCloseResponse> MESReportPseudoFailureCloseAsync(MESReportPseudoFailureCloseRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportPseudoFailureArray", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportPseudoFailureArrayResponse")]
        int MESReportPseudoFailureArray(string IdProductionLine, string IdProductionCapacity, BECWCFServiceDLL.ReportFailure[] ReportFailure);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost/MESReportPseudoFailureArray", ReplyAction = "http://tempuri.org/IBECWCFServiceHost/MESReportPseudoFailureArrayResponse")]
        System.Threading.Tasks.Task<int> MESReportPseudoFailureArrayAsync(string IdProductionLine, string IdProductionCapacity, BECWCFServiceDLL.ReportFailure[] ReportFailure);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_V2/MESQueryProductionXML", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_V2/MESQueryProductionXMLResponse")]
        MESQueryProductionXMLResponse MESQueryProductionXML(MESQueryProductionXMLRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_V2/MESQueryProductionXML", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_V2/MESQueryProductionXMLResponse")]
        System.Threading.Tasks.Task<MESQueryProductionXMLResponse> MESQueryProductionXMLAsync(MESQueryProductionXMLRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_V2/MESSetupMaterialQuantity", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_V2/MESSetupMaterialQuantityResponse")]
        MESSetupMaterialQuantityResponse MESSetupMaterialQuantity(MESSetupMaterialQuantityRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_V2/MESSetupMaterialQuantity", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_V2/MESSetupMaterialQuantityResponse")]
        System.Threading.Tasks.Task<MESSetupMaterialQuantityResponse> MESSetupMaterialQuantityAsync(MESSetupMaterialQuantityRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_V2/MESQueryMachineStatusXML", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_V2/MESQueryMachineStatusXMLResponse")]
        MESQueryMachineStatusXMLResponse MESQueryMachineStatusXML(MESQueryMachineStatusXMLRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_V2/MESQueryMachineStatusXML", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_V2/MESQueryMachineStatusXMLResponse")]
        System.Threading.Tasks.Task<MESQueryMachineStatusXMLResponse> MESQueryMachineStatusXMLAsync(MESQueryMachineStatusXMLRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_V2/MESMoveToCarrier", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_V2/MESMoveToCarrierResponse")]
        int MESMoveToCarrier(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, string SerialNumber, string CarrierNumber, int PosInCarrier);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_V2/MESMoveToCarrier", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_V2/MESMoveToCarrierResponse")]
        System.Threading.Tasks.Task<int> MESMoveToCarrierAsync(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, string SerialNumber, string CarrierNumber, int PosInCarrier);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_V2/MESMoveFromCarrier", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_V2/MESMoveFromCarrierResponse")]
        MESMoveFromCarrierResponse MESMoveFromCarrier(MESMoveFromCarrierRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_V2/MESMoveFromCarrier", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_V2/MESMoveFromCarrierResponse")]
        System.Threading.Tasks.Task<MESMoveFromCarrierResponse> MESMoveFromCarrierAsync(MESMoveFromCarrierRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_V2/MESResetCarrier", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_V2/MESResetCarrierResponse")]
        int MESResetCarrier(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, string CarrierNumber, int PosInCarrier);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_V2/MESResetCarrier", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_V2/MESResetCarrierResponse")]
        System.Threading.Tasks.Task<int> MESResetCarrierAsync(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, string CarrierNumber, int PosInCarrier);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_V3/MESGenerateSerialXML", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_V3/MESGenerateSerialXMLResponse")]
        MESGenerateSerialXMLResponse MESGenerateSerialXML(MESGenerateSerialXMLRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_V3/MESGenerateSerialXML", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_V3/MESGenerateSerialXMLResponse")]
        System.Threading.Tasks.Task<MESGenerateSerialXMLResponse> MESGenerateSerialXMLAsync(MESGenerateSerialXMLRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_V3/MESQueryDataXML", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_V3/MESQueryDataXMLResponse")]
        MESQueryDataXMLResponse MESQueryDataXML(MESQueryDataXMLRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_V3/MESQueryDataXML", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_V3/MESQueryDataXMLResponse")]
        System.Threading.Tasks.Task<MESQueryDataXMLResponse> MESQueryDataXMLAsync(MESQueryDataXMLRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_V4/MESSetupExternalMaterial", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_V4/MESSetupExternalMaterialResponse")]
        int MESSetupExternalMaterial(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdSetupLocation, string RawMaterial, string PackingNumber, string BatchNumber, float SetupQuantity, string StockInTime, string ExpireTime);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_V4/MESSetupExternalMaterial", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_V4/MESSetupExternalMaterialResponse")]
        System.Threading.Tasks.Task<int> MESSetupExternalMaterialAsync(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, int IdSetupLocation, string RawMaterial, string PackingNumber, string BatchNumber, float SetupQuantity, string StockInTime, string ExpireTime);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_V4/MESReportExternalMaterialCreate", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_V4/MESReportExternalMaterialCreateResponse")]
        MESReportExternalMaterialCreateResponse MESReportExternalMaterialCreate(MESReportExternalMaterialCreateRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_V4/MESReportExternalMaterialCreate", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_V4/MESReportExternalMaterialCreateResponse")]
        System.Threading.Tasks.Task<MESReportExternalMaterialCreateResponse> MESReportExternalMaterialCreateAsync(MESReportExternalMaterialCreateRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_V4/MESReportExternalMaterialAdd", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_V4/MESReportExternalMaterialAddResponse")]
        MESReportExternalMaterialAddResponse MESReportExternalMaterialAdd(MESReportExternalMaterialAddRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_V4/MESReportExternalMaterialAdd", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_V4/MESReportExternalMaterialAddResponse")]
        System.Threading.Tasks.Task<MESReportExternalMaterialAddResponse> MESReportExternalMaterialAddAsync(MESReportExternalMaterialAddRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_V4/MESReportExternalMaterialClose", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_V4/MESReportExternalMaterialCloseResponse")]
        MESReportExternalMaterialCloseResponse MESReportExternalMaterialClose(MESReportExternalMaterialCloseRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_V4/MESReportExternalMaterialClose", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_V4/MESReportExternalMaterialCloseResponse")]
        System.Threading.Tasks.Task<MESReportExternalMaterialCloseResponse> MESReportExternalMaterialCloseAsync(MESReportExternalMaterialCloseRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_V4/MESReportExternalMaterialArray", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_V4/MESReportExternalMaterialArrayResponse")]
        int MESReportExternalMaterialArray(string IdProductionLine, string IdProductionCapacity, BECWCFServiceDLL.ReportExternalMaterial[] ReportExternalMaterial);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_V4/MESReportExternalMaterialArray", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_V4/MESReportExternalMaterialArrayResponse")]
        System.Threading.Tasks.Task<int> MESReportExternalMaterialArrayAsync(string IdProductionLine, string IdProductionCapacity, BECWCFServiceDLL.ReportExternalMaterial[] ReportExternalMaterial);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_V5/MESGetCustomerSerialNumber", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_V5/MESGetCustomerSerialNumberResponse")]
        MESGetCustomerSerialNumberResponse MESGetCustomerSerialNumber(MESGetCustomerSerialNumberRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_V5/MESGetCustomerSerialNumber", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_V5/MESGetCustomerSerialNumberResponse")]
        System.Threading.Tasks.Task<MESGetCustomerSerialNumberResponse> MESGetCustomerSerialNumberAsync(MESGetCustomerSerialNumberRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_V5/MESPrintLabel", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_V5/MESPrintLabelResponse")]
        int MESPrintLabel(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, string SerialNumber, string PrintProcessorName, string PrinterName, string Label, string PrintData);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_V5/MESPrintLabel", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_V5/MESPrintLabelResponse")]
        System.Threading.Tasks.Task<int> MESPrintLabelAsync(string IdProductionLine, string IdProductionCapacity, int IdProcessInLocation, string SerialNumber, string PrintProcessorName, string PrinterName, string Label, string PrintData);
    }
}
