namespace DORLELIO.Cliptest.Interface.AlbeRel {
    using System;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="IBECWCFServiceHost_Debug_V4")]
    public interface IBECWCFServiceHost_Debug_V4 {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/CheckLoginForDebug", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/CheckLoginForDebugResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        CheckLoginForDebugResponse CheckLoginForDebug(CheckLoginForDebugRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/CheckLoginForDebug", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/CheckLoginForDebugResponse")]
        System.Threading.Tasks.Task<CheckLoginForDebugResponse> CheckLoginForDebugAsync(CheckLoginForDebugRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/SetLoginForDebug", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/SetLoginForDebugResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SetLoginForDebugResponse SetLoginForDebug(SetLoginForDebugRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/SetLoginForDebug", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/SetLoginForDebugResponse")]
        System.Threading.Tasks.Task<SetLoginForDebugResponse> SetLoginForDebugAsync(SetLoginForDebugRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ServiceSettingsV4", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ServiceSettingsV4Response")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        Get_ServiceSettingsV4Response Get_ServiceSettingsV4(Get_ServiceSettingsV4Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ServiceSettingsV4", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ServiceSettingsV4Response")]
        System.Threading.Tasks.Task<Get_ServiceSettingsV4Response> Get_ServiceSettingsV4Async(Get_ServiceSettingsV4Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_ServiceSettingsV4", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_ServiceSettingsV4Response")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        Set_ServiceSettingsV4Response Set_ServiceSettingsV4(Set_ServiceSettingsV4Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_ServiceSettingsV4", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_ServiceSettingsV4Response")]
        System.Threading.Tasks.Task<Set_ServiceSettingsV4Response> Set_ServiceSettingsV4Async(Set_ServiceSettingsV4Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Exec_TimeSyncFromDBServer", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Exec_TimeSyncFromDBServerResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        int Exec_TimeSyncFromDBServer();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Exec_TimeSyncFromDBServer", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Exec_TimeSyncFromDBServerResponse")]
        System.Threading.Tasks.Task<int> Exec_TimeSyncFromDBServerAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_License", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_LicenseResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        Set_LicenseResponse Set_License(Set_LicenseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_License", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_LicenseResponse")]
        System.Threading.Tasks.Task<Set_LicenseResponse> Set_LicenseAsync(Set_LicenseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_License", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_LicenseResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        Get_LicenseResponse Get_License(Get_LicenseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_License", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_LicenseResponse")]
        System.Threading.Tasks.Task<Get_LicenseResponse> Get_LicenseAsync(Get_LicenseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Reload_RouteData", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Reload_RouteDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        Reload_RouteDataResponse Reload_RouteData(Reload_RouteDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Reload_RouteData", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Reload_RouteDataResponse")]
        System.Threading.Tasks.Task<Reload_RouteDataResponse> Reload_RouteDataAsync(Reload_RouteDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Reload_MachineData", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Reload_MachineDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        Reload_MachineDataResponse Reload_MachineData(Reload_MachineDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Reload_MachineData", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Reload_MachineDataResponse")]
        System.Threading.Tasks.Task<Reload_MachineDataResponse> Reload_MachineDataAsync(Reload_MachineDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Reload_OperationMatrixData", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Reload_OperationMatrixDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        Reload_OperationMatrixDataResponse Reload_OperationMatrixData(Reload_OperationMatrixDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Reload_OperationMatrixData", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Reload_OperationMatrixDataResponse")]
        System.Threading.Tasks.Task<Reload_OperationMatrixDataResponse> Reload_OperationMatrixDataAsync(Reload_OperationMatrixDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/DetachAPIDebugFileHandlers", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/DetachAPIDebugFileHandlersRespon" +
            "se")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        bool DetachAPIDebugFileHandlers();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/DetachAPIDebugFileHandlers", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/DetachAPIDebugFileHandlersRespon" +
            "se")]
        System.Threading.Tasks.Task<bool> DetachAPIDebugFileHandlersAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_Settings_APICallDebug", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_Settings_APICallDebugResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void Set_Settings_APICallDebug(bool APICallDebugEnable);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_Settings_APICallDebug", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_Settings_APICallDebugResponse" +
            "")]
        System.Threading.Tasks.Task Set_Settings_APICallDebugAsync(bool APICallDebugEnable);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_Settings_APICallDebug", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_Settings_APICallDebugResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        bool Get_Settings_APICallDebug();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_Settings_APICallDebug", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_Settings_APICallDebugResponse" +
            "")]
        System.Threading.Tasks.Task<bool> Get_Settings_APICallDebugAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_MessageSystem_EntryCount", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_MessageSystem_EntryCountRespo" +
            "nse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        int Get_MessageSystem_EntryCount();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_MessageSystem_EntryCount", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_MessageSystem_EntryCountRespo" +
            "nse")]
        System.Threading.Tasks.Task<int> Get_MessageSystem_EntryCountAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_MessageSystem_MessageTable", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_MessageSystem_MessageTable" +
            "Response")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        Get_MessageSystem_MessageTableResponse Get_MessageSystem_MessageTable(Get_MessageSystem_MessageTableRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_MessageSystem_MessageTable", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_MessageSystem_MessageTable" +
            "Response")]
        System.Threading.Tasks.Task<Get_MessageSystem_MessageTableResponse> Get_MessageSystem_MessageTableAsync(Get_MessageSystem_MessageTableRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_MessageSystem_Behavior", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_MessageSystem_BehaviorRespons" +
            "e")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        int Get_MessageSystem_Behavior();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_MessageSystem_Behavior", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_MessageSystem_BehaviorRespons" +
            "e")]
        System.Threading.Tasks.Task<int> Get_MessageSystem_BehaviorAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_MessageSystem_Behavior", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_MessageSystem_BehaviorResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void Set_MessageSystem_Behavior(int BehaviourType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_MessageSystem_Behavior", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_MessageSystem_BehaviorResponse" +
            "")]
        System.Threading.Tasks.Task Set_MessageSystem_BehaviorAsync(int BehaviourType);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferData_EntryCount", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferData_EntryCountResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        int Get_ProcessBufferData_EntryCount();

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferData_EntryCount", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferData_EntryCountResponse" +
            "")]
        System.Threading.Tasks.Task<int> Get_ProcessBufferData_EntryCountAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferData_MessageTable", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferData_MessageTabl" +
            "eResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        Get_ProcessBufferData_MessageTableResponse Get_ProcessBufferData_MessageTable(Get_ProcessBufferData_MessageTableRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferData_MessageTable", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferData_MessageTabl" +
            "eResponse")]
        System.Threading.Tasks.Task<Get_ProcessBufferData_MessageTableResponse> Get_ProcessBufferData_MessageTableAsync(Get_ProcessBufferData_MessageTableRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferData_Behavior", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferData_BehaviorRespo" +
            "nse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        int Get_ProcessBufferData_Behavior();

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferData_Behavior", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferData_BehaviorRespo" +
            "nse")]
        System.Threading.Tasks.Task<int> Get_ProcessBufferData_BehaviorAsync();

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_ProcessBufferData_Behavior", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_ProcessBufferData_BehaviorRespon" +
            "se")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void Set_ProcessBufferData_Behavior(int BehaviourType);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_ProcessBufferData_Behavior", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_ProcessBufferData_BehaviorRespon" +
            "se")]
        System.Threading.Tasks.Task Set_ProcessBufferData_BehaviorAsync(int BehaviourType);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferMaterial_EntryCount", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferMaterial_EntryCo" +
            "untResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        int Get_ProcessBufferMaterial_EntryCount();

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferMaterial_EntryCount", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferMaterial_EntryCo" +
            "untResponse")]
        System.Threading.Tasks.Task<int> Get_ProcessBufferMaterial_EntryCountAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferMaterial_MessageTable", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferMateria" +
            "l_MessageTableResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        Get_ProcessBufferMaterial_MessageTableResponse Get_ProcessBufferMaterial_MessageTable(Get_ProcessBufferMaterial_MessageTableRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferMaterial_MessageTable", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferMateria" +
            "l_MessageTableResponse")]
        System.Threading.Tasks.Task<Get_ProcessBufferMaterial_MessageTableResponse> Get_ProcessBufferMaterial_MessageTableAsync(Get_ProcessBufferMaterial_MessageTableRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferMaterial_Behavior", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferMaterial_Behavio" +
            "rResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        int Get_ProcessBufferMaterial_Behavior();

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferMaterial_Behavior", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferMaterial_Behavio" +
            "rResponse")]
        System.Threading.Tasks.Task<int> Get_ProcessBufferMaterial_BehaviorAsync();

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_ProcessBufferMaterial_Behavior", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_ProcessBufferMaterial_Behav" +
            "iorResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void Set_ProcessBufferMaterial_Behavior(int BehaviourType);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_ProcessBufferMaterial_Behavior", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_ProcessBufferMaterial_Behav" +
            "iorResponse")]
        System.Threading.Tasks.Task Set_ProcessBufferMaterial_BehaviorAsync(int BehaviourType);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferFailure_EntryCount", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferFailure_EntryCou" +
            "ntResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        int Get_ProcessBufferFailure_EntryCount();

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferFailure_EntryCount", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferFailure_EntryCou" +
            "ntResponse")]
        System.Threading.Tasks.Task<int> Get_ProcessBufferFailure_EntryCountAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferFailure_MessageTable", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferFailur" +
            "e_MessageTableResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        Get_ProcessBufferFailure_MessageTableResponse Get_ProcessBufferFailure_MessageTable(Get_ProcessBufferFailure_MessageTableRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferFailure_MessageTable", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferFailur" +
            "e_MessageTableResponse")]
        System.Threading.Tasks.Task<Get_ProcessBufferFailure_MessageTableResponse> Get_ProcessBufferFailure_MessageTableAsync(Get_ProcessBufferFailure_MessageTableRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferFailure_Behavior", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferFailure_Behavio" +
            "rResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        int Get_ProcessBufferFailure_Behavior();

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferFailure_Behavior", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferFailure_Behavio" +
            "rResponse")]
        System.Threading.Tasks.Task<int> Get_ProcessBufferFailure_BehaviorAsync();

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_ProcessBufferFailure_Behavior", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_ProcessBufferFailure_Behavi" +
            "orResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void Set_ProcessBufferFailure_Behavior(int BehaviourType);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_ProcessBufferFailure_Behavior", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_ProcessBufferFailure_Behavi" +
            "orResponse")]
        System.Threading.Tasks.Task Set_ProcessBufferFailure_BehaviorAsync(int BehaviourType);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferPseudoFailure_EntryCount", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferPseudoFailur" +
            "e_EntryCountResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        int Get_ProcessBufferPseudoFailure_EntryCount();

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferPseudoFailure_EntryCount", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferPseudoFailur" +
            "e_EntryCountResponse")]
        System.Threading.Tasks.Task<int> Get_ProcessBufferPseudoFailure_EntryCountAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferPseudoFailure_MessageTable", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferPse" +
            "udoFailure_MessageTableResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        Get_ProcessBufferPseudoFailure_MessageTableResponse Get_ProcessBufferPseudoFailure_MessageTable(Get_ProcessBufferPseudoFailure_MessageTableRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferPseudoFailure_MessageTable", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferPse" +
            "udoFailure_MessageTableResponse")]
        System.Threading.Tasks.Task<Get_ProcessBufferPseudoFailure_MessageTableResponse> Get_ProcessBufferPseudoFailure_MessageTableAsync(Get_ProcessBufferPseudoFailure_MessageTableRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferPseudoFailure_Behavior", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferPseudoFailur" +
            "e_BehaviorResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        int Get_ProcessBufferPseudoFailure_Behavior();

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferPseudoFailure_Behavior", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_ProcessBufferPseudoFailur" +
            "e_BehaviorResponse")]
        System.Threading.Tasks.Task<int> Get_ProcessBufferPseudoFailure_BehaviorAsync();

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_ProcessBufferPseudoFailure_Behavior", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_ProcessBufferPseudoFail" +
            "ure_BehaviorResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void Set_ProcessBufferPseudoFailure_Behavior(int BehaviourType);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_ProcessBufferPseudoFailure_Behavior", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_ProcessBufferPseudoFail" +
            "ure_BehaviorResponse")]
        System.Threading.Tasks.Task Set_ProcessBufferPseudoFailure_BehaviorAsync(int BehaviourType);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_SerialCache_EntryCount", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_SerialCache_EntryCountResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        int Get_SerialCache_EntryCount();

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_SerialCache_EntryCount", ReplyAction = "http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_SerialCache_EntryCountResponse" +
            "")]
        System.Threading.Tasks.Task<int> Get_SerialCache_EntryCountAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_SerialCache_EntryList", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_SerialCache_EntryListRespon" +
            "se")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        Get_SerialCache_EntryListResponse Get_SerialCache_EntryList(Get_SerialCache_EntryListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_SerialCache_EntryList", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_SerialCache_EntryListRespon" +
            "se")]
        System.Threading.Tasks.Task<Get_SerialCache_EntryListResponse> Get_SerialCache_EntryListAsync(Get_SerialCache_EntryListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/SerialCache_Clear", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/SerialCache_ClearResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        bool SerialCache_Clear();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/SerialCache_Clear", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/SerialCache_ClearResponse" +
            "")]
        System.Threading.Tasks.Task<bool> SerialCache_ClearAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_Counter_APIcall_EntryList", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_Counter_APIcall_EntryL" +
            "istResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        Get_Counter_APIcall_EntryListResponse Get_Counter_APIcall_EntryList(Get_Counter_APIcall_EntryListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_Counter_APIcall_EntryList", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_Counter_APIcall_EntryL" +
            "istResponse")]
        System.Threading.Tasks.Task<Get_Counter_APIcall_EntryListResponse> Get_Counter_APIcall_EntryListAsync(Get_Counter_APIcall_EntryListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_Counter_APIcall_Avarage", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_Counter_APIcall_Ava" +
            "rageResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        Get_Counter_APIcall_AvarageResponse Get_Counter_APIcall_Avarage(Get_Counter_APIcall_AvarageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_Counter_APIcall_Avarage", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_Counter_APIcall_Ava" +
            "rageResponse")]
        System.Threading.Tasks.Task<Get_Counter_APIcall_AvarageResponse> Get_Counter_APIcall_AvarageAsync(Get_Counter_APIcall_AvarageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_CounterSettings", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_CounterSettingsResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        Set_CounterSettingsResponse Set_CounterSettings(Set_CounterSettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_CounterSettings", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Set_CounterSettingsResponse" +
            "")]
        System.Threading.Tasks.Task<Set_CounterSettingsResponse> Set_CounterSettingsAsync(Set_CounterSettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_CounterSettings", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_CounterSettingsResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        Get_CounterSettingsResponse Get_CounterSettings(Get_CounterSettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_CounterSettings", ReplyAction="http://tempuri.org/IBECWCFServiceHost_Debug_V4/Get_CounterSettingsResponse" +
            "")]
        System.Threading.Tasks.Task<Get_CounterSettingsResponse> Get_CounterSettingsAsync(Get_CounterSettingsRequest request);
    }
}
