namespace DORLELIO_BECWCFService_Debug_V26_2_1_V4 {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://services.example/DORLELIO/Services/Debug/V4")]
    public partial class ServiceSettingsV4 : object, System.ComponentModel.INotifyPropertyChanged {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string EnvironmentName {
            get {
                return this.EnvironmentNameField;
            }
            set {
                if ((object.ReferenceEquals(this.EnvironmentNameField, value) != true)) {
                    this.EnvironmentNameField = value;
                    this.RaisePropertyChanged("EnvironmentName");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4")]
    public interface IBECWCFServiceHost_Debug_V4 {
        
        // CODEGEN: Generating message contract since member CheckLoginForDebug is not RPC compliant.
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/CheckLoginFor" +
            "Debug", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/CheckLoginFor" +
            "DebugResponse")]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.CheckLoginForDebugResponse CheckLoginForDebug(DORLELIO_BECWCFService_Debug_V26_2_1_V4.CheckLoginForDebugRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/CheckLoginFor" +
            "Debug", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/CheckLoginFor" +
            "DebugResponse")]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.CheckLoginForDebugResponse> CheckLoginForDebugAsync(DORLELIO_BECWCFService_Debug_V26_2_1_V4.CheckLoginForDebugRequest request);
        
        // CODEGEN: Generating message contract since member SetLoginForDebug is not RPC compliant.
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/SetLoginFor" +
            "Debug", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/SetLoginFor" +
            "DebugResponse")]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.SetLoginForDebugResponse SetLoginForDebug(DORLELIO_BECWCFService_Debug_V26_2_1_V4.SetLoginForDebugRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/SetLoginFor" +
            "Debug", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/SetLoginFor" +
            "DebugResponse")]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.SetLoginForDebugResponse> SetLoginForDebugAsync(DORLELIO_BECWCFService_Debug_V26_2_1_V4.SetLoginForDebugRequest request);
        
        // CODEGEN: Generating message contract since member Get_ServiceSettingsV4 is not RPC compliant.
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Service" +
            "SettingsV4", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Service" +
            "SettingsV4Response")]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ServiceSettingsV4Response Get_ServiceSettingsV4(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ServiceSettingsV4Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Service" +
            "SettingsV4", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Service" +
            "SettingsV4Response")]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ServiceSettingsV4Response> Get_ServiceSettingsV4Async(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ServiceSettingsV4Request request);
        
        // CODEGEN: Generating message contract since member Set_ServiceSettingsV4 is not RPC compliant.
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_Service" +
            "SettingsV4", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_Service" +
            "SettingsV4Response")]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_ServiceSettingsV4Response Set_ServiceSettingsV4(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_ServiceSettingsV4Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_Service" +
            "SettingsV4", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_Service" +
            "SettingsV4Response")]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_ServiceSettingsV4Response> Set_ServiceSettingsV4Async(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_ServiceSettingsV4Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Exec_TimeSyn" +
            "cFromDBServer", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Exec_TimeSyn" +
            "cFromDBServerResponse")]
        int Exec_TimeSyncFromDBServer();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Exec_TimeSyn" +
            "cFromDBServer", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Exec_TimeSyn" +
            "cFromDBServerResponse")]
        System.Threading.Tasks.Task<int> Exec_TimeSyncFromDBServerAsync();
        
        // CODEGEN: Generating message contract since member Set_License is not RPC compliant.
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_License", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_License" +
            "Response")]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_LicenseResponse Set_License(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_LicenseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_License", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_License" +
            "Response")]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_LicenseResponse> Set_LicenseAsync(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_LicenseRequest request);
        
        // CODEGEN: Generating message contract since member Get_License is not RPC compliant.
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_License", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_License" +
            "Response")]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_LicenseResponse Get_License(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_LicenseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_License", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_License" +
            "Response")]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_LicenseResponse> Get_LicenseAsync(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_LicenseRequest request);
        
        // CODEGEN: Generating message contract since member Reload_RouteData is not RPC compliant.
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Reload_Route" +
            "Data", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Reload_Route" +
            "DataResponse")]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_RouteDataResponse Reload_RouteData(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_RouteDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Reload_Route" +
            "Data", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Reload_Route" +
            "DataResponse")]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_RouteDataResponse> Reload_RouteDataAsync(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_RouteDataRequest request);
        
        // CODEGEN: Generating message contract since member Reload_MachineData is not RPC compliant.
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Reload_Mach" +
            "ineData", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Reload_Mach" +
            "ineDataResponse")]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_MachineDataResponse Reload_MachineData(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_MachineDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Reload_Mach" +
            "ineData", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Reload_Mach" +
            "ineDataResponse")]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_MachineDataResponse> Reload_MachineDataAsync(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_MachineDataRequest request);
        
        // CODEGEN: Generating message contract since member Reload_OperationMatrixData is not RPC compliant.
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Reload_Oper" +
            "ationMatrixData", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Reload_Oper" +
            "ationMatrixDataResponse")]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_OperationMatrixDataResponse Reload_OperationMatrixData(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_OperationMatrixDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Reload_Oper" +
            "ationMatrixData", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Reload_Oper" +
            "ationMatrixDataResponse")]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_OperationMatrixDataResponse> Reload_OperationMatrixDataAsync(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_OperationMatrixDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/DetachAPID" +
            "ebugFileHandlers", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/DetachAPID" +
            "ebugFileHandlersResponse")]
        bool DetachAPIDebugFileHandlers();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/DetachAPID" +
            "ebugFileHandlers", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/DetachAPID" +
            "ebugFileHandlersResponse")]
        System.Threading.Tasks.Task<bool> DetachAPIDebugFileHandlersAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_Settings" +
            "_APICallDebug", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_Settings" +
            "_APICallDebugResponse")]
        void Set_Settings_APICallDebug(bool APICallDebugEnable);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_Settings" +
            "_APICallDebug", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_Settings" +
            "_APICallDebugResponse")]
        System.Threading.Tasks.Task Set_Settings_APICallDebugAsync(bool APICallDebugEnable);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Settings" +
            "_APICallDebug", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Settings" +
            "_APICallDebugResponse")]
        bool Get_Settings_APICallDebug();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Settings" +
            "_APICallDebug", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Settings" +
            "_APICallDebugResponse")]
        System.Threading.Tasks.Task<bool> Get_Settings_APICallDebugAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Message" +
            "System_EntryCount", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Message" +
            "System_EntryCountResponse")]
        int Get_MessageSystem_EntryCount();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Message" +
            "System_EntryCount", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Message" +
            "System_EntryCountResponse")]
        System.Threading.Tasks.Task<int> Get_MessageSystem_EntryCountAsync();
        
        // CODEGEN: Generating message contract since member Get_MessageSystem_MessageTable is not RPC compliant.
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Message" +
            "System_MessageTable", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Message" +
            "System_MessageTableResponse")]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_MessageSystem_MessageTableResponse Get_MessageSystem_MessageTable(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_MessageSystem_MessageTableRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Message" +
            "System_MessageTable", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Message" +
            "System_MessageTableResponse")]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_MessageSystem_MessageTableResponse> Get_MessageSystem_MessageTableAsync(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_MessageSystem_MessageTableRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Message" +
            "System_Behavior", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Message" +
            "System_BehaviorResponse")]
        int Get_MessageSystem_Behavior();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Message" +
            "System_Behavior", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Message" +
            "System_BehaviorResponse")]
        System.Threading.Tasks.Task<int> Get_MessageSystem_BehaviorAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_Message" +
            "System_Behavior", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_Message" +
            "System_BehaviorResponse")]
        void Set_MessageSystem_Behavior(int BehaviourType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_Message" +
            "System_Behavior", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_Message" +
            "System_BehaviorResponse")]
        System.Threading.Tasks.Task Set_MessageSystem_BehaviorAsync(int BehaviourType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferData_EntryCount", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferData_EntryCountResponse")]
        int Get_ProcessBufferData_EntryCount();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferData_EntryCount", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferData_EntryCountResponse")]
        System.Threading.Tasks.Task<int> Get_ProcessBufferData_EntryCountAsync();
        
        // CODEGEN: Generating message contract since member Get_ProcessBufferData_MessageTable is not RPC compliant.
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferData_MessageTable", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferData_MessageTableResponse")]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferData_MessageTableResponse Get_ProcessBufferData_MessageTable(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferData_MessageTableRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferData_MessageTable", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferData_MessageTableResponse")]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferData_MessageTableResponse> Get_ProcessBufferData_MessageTableAsync(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferData_MessageTableRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferData_Behavior", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferData_BehaviorResponse")]
        int Get_ProcessBufferData_Behavior();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferData_Behavior", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferData_BehaviorResponse")]
        System.Threading.Tasks.Task<int> Get_ProcessBufferData_BehaviorAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_Process" +
            "BufferData_Behavior", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_Process" +
            "BufferData_BehaviorResponse")]
        void Set_ProcessBufferData_Behavior(int BehaviourType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_Process" +
            "BufferData_Behavior", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_Process" +
            "BufferData_BehaviorResponse")]
        System.Threading.Tasks.Task Set_ProcessBufferData_BehaviorAsync(int BehaviourType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferMaterial_EntryCount", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferMaterial_EntryCountResponse")]
        int Get_ProcessBufferMaterial_EntryCount();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferMaterial_EntryCount", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferMaterial_EntryCountResponse")]
        System.Threading.Tasks.Task<int> Get_ProcessBufferMaterial_EntryCountAsync();
        
        // CODEGEN: Generating message contract since member Get_ProcessBufferMaterial_MessageTable is not RPC compliant.
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferMaterial_MessageTable", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferMaterial_MessageTableResponse")]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferMaterial_MessageTableResponse Get_ProcessBufferMaterial_MessageTable(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferMaterial_MessageTableRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferMaterial_MessageTable", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferMaterial_MessageTableResponse")]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferMaterial_MessageTableResponse> Get_ProcessBufferMaterial_MessageTableAsync(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferMaterial_MessageTableRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferMaterial_Behavior", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferMaterial_BehaviorResponse")]
        int Get_ProcessBufferMaterial_Behavior();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferMaterial_Behavior", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferMaterial_BehaviorResponse")]
        System.Threading.Tasks.Task<int> Get_ProcessBufferMaterial_BehaviorAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_Process" +
            "BufferMaterial_Behavior", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_Process" +
            "BufferMaterial_BehaviorResponse")]
        void Set_ProcessBufferMaterial_Behavior(int BehaviourType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_Process" +
            "BufferMaterial_Behavior", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_Process" +
            "BufferMaterial_BehaviorResponse")]
        System.Threading.Tasks.Task Set_ProcessBufferMaterial_BehaviorAsync(int BehaviourType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferFailure_EntryCount", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferFailure_EntryCountResponse")]
        int Get_ProcessBufferFailure_EntryCount();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferFailure_EntryCount", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferFailure_EntryCountResponse")]
        System.Threading.Tasks.Task<int> Get_ProcessBufferFailure_EntryCountAsync();
        
        // CODEGEN: Generating message contract since member Get_ProcessBufferFailure_MessageTable is not RPC compliant.
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferFailure_MessageTable", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferFailure_MessageTableResponse")]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferFailure_MessageTableResponse Get_ProcessBufferFailure_MessageTable(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferFailure_MessageTableRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferFailure_MessageTable", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferFailure_MessageTableResponse")]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferFailure_MessageTableResponse> Get_ProcessBufferFailure_MessageTableAsync(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferFailure_MessageTableRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferFailure_Behavior", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferFailure_BehaviorResponse")]
        int Get_ProcessBufferFailure_Behavior();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferFailure_Behavior", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferFailure_BehaviorResponse")]
        System.Threading.Tasks.Task<int> Get_ProcessBufferFailure_BehaviorAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_Process" +
            "BufferFailure_Behavior", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_Process" +
            "BufferFailure_BehaviorResponse")]
        void Set_ProcessBufferFailure_Behavior(int BehaviourType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_Process" +
            "BufferFailure_Behavior", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_Process" +
            "BufferFailure_BehaviorResponse")]
        System.Threading.Tasks.Task Set_ProcessBufferFailure_BehaviorAsync(int BehaviourType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferPseudoFailure_EntryCount", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferPseudoFailure_EntryCountResponse")]
        int Get_ProcessBufferPseudoFailure_EntryCount();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferPseudoFailure_EntryCount", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferPseudoFailure_EntryCountResponse")]
        System.Threading.Tasks.Task<int> Get_ProcessBufferPseudoFailure_EntryCountAsync();
        
        // CODEGEN: Generating message contract since member Get_ProcessBufferPseudoFailure_MessageTable is not RPC compliant.
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferPseudoFailure_MessageTable", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferPseudoFailure_MessageTableResponse")]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferPseudoFailure_MessageTableResponse Get_ProcessBufferPseudoFailure_MessageTable(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferPseudoFailure_MessageTableRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferPseudoFailure_MessageTable", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferPseudoFailure_MessageTableResponse")]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferPseudoFailure_MessageTableResponse> Get_ProcessBufferPseudoFailure_MessageTableAsync(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferPseudoFailure_MessageTableRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferPseudoFailure_Behavior", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferPseudoFailure_BehaviorResponse")]
        int Get_ProcessBufferPseudoFailure_Behavior();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferPseudoFailure_Behavior", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Process" +
            "BufferPseudoFailure_BehaviorResponse")]
        System.Threading.Tasks.Task<int> Get_ProcessBufferPseudoFailure_BehaviorAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_Process" +
            "BufferPseudoFailure_Behavior", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_Process" +
            "BufferPseudoFailure_BehaviorResponse")]
        void Set_ProcessBufferPseudoFailure_Behavior(int BehaviourType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_Process" +
            "BufferPseudoFailure_Behavior", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_Process" +
            "BufferPseudoFailure_BehaviorResponse")]
        System.Threading.Tasks.Task Set_ProcessBufferPseudoFailure_BehaviorAsync(int BehaviourType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Serial" +
            "Cache_EntryCount", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Serial" +
            "Cache_EntryCountResponse")]
        int Get_SerialCache_EntryCount();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Serial" +
            "Cache_EntryCount", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Serial" +
            "Cache_EntryCountResponse")]
        System.Threading.Tasks.Task<int> Get_SerialCache_EntryCountAsync();
        
        // CODEGEN: Generating message contract since member Get_SerialCache_EntryList is not RPC compliant.
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Serial" +
            "Cache_EntryList", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Serial" +
            "Cache_EntryListResponse")]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_SerialCache_EntryListResponse Get_SerialCache_EntryList(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_SerialCache_EntryListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Serial" +
            "Cache_EntryList", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Serial" +
            "Cache_EntryListResponse")]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_SerialCache_EntryListResponse> Get_SerialCache_EntryListAsync(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_SerialCache_EntryListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/SerialCache_Cle" +
            "ar", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/SerialCache_Cle" +
            "arResponse")]
        bool SerialCache_Clear();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/SerialCache_Cle" +
            "ar", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/SerialCache_Cle" +
            "arResponse")]
        System.Threading.Tasks.Task<bool> SerialCache_ClearAsync();
        
        // CODEGEN: Generating message contract since member Get_Counter_APIcall_EntryList is not RPC compliant.
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Counter" +
            "_APIcall_EntryList", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Counter" +
            "_APIcall_EntryListResponse")]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_Counter_APIcall_EntryListResponse Get_Counter_APIcall_EntryList(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_Counter_APIcall_EntryListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Counter" +
            "_APIcall_EntryList", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Counter" +
            "_APIcall_EntryListResponse")]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_Counter_APIcall_EntryListResponse> Get_Counter_APIcall_EntryListAsync(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_Counter_APIcall_EntryListRequest request);
        
        // CODEGEN: Generating message contract since member Get_Counter_APIcall_Avarage is not RPC compliant.
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Counter" +
            "_APIcall_Avarage", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Counter" +
            "_APIcall_AvarageResponse")]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_Counter_APIcall_AvarageResponse Get_Counter_APIcall_Avarage(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_Counter_APIcall_AvarageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Counter" +
            "_APIcall_Avarage", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Counter" +
            "_APIcall_AvarageResponse")]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_Counter_APIcall_AvarageResponse> Get_Counter_APIcall_AvarageAsync(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_Counter_APIcall_AvarageRequest request);
        
        // CODEGEN: Generating message contract since member Set_CounterSettings is not RPC compliant.
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_Counter" +
            "Settings", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_Counter" +
            "SettingsResponse")]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_CounterSettingsResponse Set_CounterSettings(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_CounterSettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_Counter" +
            "Settings", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Set_Counter" +
            "SettingsResponse")]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_CounterSettingsResponse> Set_CounterSettingsAsync(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_CounterSettingsRequest request);
        
        // CODEGEN: Generating message contract since member Get_CounterSettings is not RPC compliant.
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Counter" +
            "Settings", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Counter" +
            "SettingsResponse")]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_CounterSettingsResponse Get_CounterSettings(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_CounterSettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Counter" +
            "Settings", ReplyAction="http://services.example/DORLELIO/Services/Debug/V4/IBECWCFServiceHost_Debug_V4/Get_Counter" +
            "SettingsResponse")]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_CounterSettingsResponse> Get_CounterSettingsAsync(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_CounterSettingsRequest request);
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("CheckLoginForDebug", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class CheckLoginForDebugRequest {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Username;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Password;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("CheckLoginForDebugResponse", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class CheckLoginForDebugResponse {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool CheckLoginForDebugResult;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("SetLoginForDebug", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class SetLoginForDebugRequest {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Username;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Password;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("SetLoginForDebugResponse", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class SetLoginForDebugResponse {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool SetLoginForDebugResult;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("Get_ServiceSettingsV4", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class Get_ServiceSettingsV4Request {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("Get_ServiceSettingsV4Response", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class Get_ServiceSettingsV4Response {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public ServiceSettingsV4 Get_ServiceSettingsV4Result;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("Set_ServiceSettingsV4", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class Set_ServiceSettingsV4Request {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ServiceSettingsV4 NewServiceSettings;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("Set_ServiceSettingsV4Response", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class Set_ServiceSettingsV4Response {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int Set_ServiceSettingsV4Result;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("Set_License", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class Set_LicenseRequest {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string LicenseText;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string LicenseKey;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("Set_LicenseResponse", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class Set_LicenseResponse {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public _License Set_LicenseResult;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("Get_License", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class Get_LicenseRequest {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string LicenseText;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string LicenseKey;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("Get_LicenseResponse", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class Get_LicenseResponse {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string LicenseText;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string LicenseKey;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public _License Get_LicenseResult;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("Reload_RouteData", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class Reload_RouteDataRequest {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string FinalProductNumber;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("Reload_RouteDataResponse", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class Reload_RouteDataResponse {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool Reload_RouteDataResult;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("Reload_MachineData", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class Reload_MachineDataRequest {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string IDProductionLine;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string IDProductioncapacity;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("Reload_MachineDataResponse", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class Reload_MachineDataResponse {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool Reload_MachineDataResult;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("Reload_OperationMatrixData", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class Reload_OperationMatrixDataRequest {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string IDProductionLine;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string IDProductioncapacity;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("Reload_OperationMatrixDataResponse", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class Reload_OperationMatrixDataResponse {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool Reload_OperationMatrixDataResult;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("Get_MessageSystem_MessageTable", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class Get_MessageSystem_MessageTableRequest {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("Get_MessageSystem_MessageTableResponse", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class Get_MessageSystem_MessageTableResponse {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public System.Data.DataSet Get_MessageSystem_MessageTableResult;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("Get_ProcessBufferData_MessageTable", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class Get_ProcessBufferData_MessageTableRequest {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("Get_ProcessBufferData_MessageTableResponse", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class Get_ProcessBufferData_MessageTableResponse {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public System.Data.DataSet Get_ProcessBufferData_MessageTableResult;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("Get_ProcessBufferMaterial_MessageTable", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class Get_ProcessBufferMaterial_MessageTableRequest {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("Get_ProcessBufferMaterial_MessageTableResponse", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class Get_ProcessBufferMaterial_MessageTableResponse {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public System.Data.DataSet Get_ProcessBufferMaterial_MessageTableResult;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("Get_ProcessBufferFailure_MessageTable", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class Get_ProcessBufferFailure_MessageTableRequest {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("Get_ProcessBufferFailure_MessageTableResponse", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class Get_ProcessBufferFailure_MessageTableResponse {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public System.Data.DataSet Get_ProcessBufferFailure_MessageTableResult;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("Get_ProcessBufferPseudoFailure_MessageTable", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class Get_ProcessBufferPseudoFailure_MessageTableRequest {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("Get_ProcessBufferPseudoFailure_MessageTableResponse", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class Get_ProcessBufferPseudoFailure_MessageTableResponse {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public System.Data.DataSet Get_ProcessBufferPseudoFailure_MessageTableResult;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("Get_SerialCache_EntryList", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class Get_SerialCache_EntryListRequest {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("Get_SerialCache_EntryListResponse", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class Get_SerialCache_EntryListResponse {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public SerialCacheEntry[] Get_SerialCache_EntryListResult;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://services.example/DORLELIO/Services/Debug/V4")]
    public partial class SerialCacheEntry : object, System.ComponentModel.INotifyPropertyChanged {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string ProductionOrderNumber {
            get {
                return this.ProductionOrderNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.ProductionOrderNumberField, value) != true)) {
                    this.ProductionOrderNumberField = value;
                    this.RaisePropertyChanged("ProductionOrderNumber");
                }
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("Get_Counter_APIcall_EntryList", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class Get_Counter_APIcall_EntryListRequest {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("Get_Counter_APIcall_EntryListResponse", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class Get_Counter_APIcall_EntryListResponse {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public CounterGroupValue[] Get_Counter_APIcall_EntryListResult;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://services.example/DORLELIO/Services/Debug/V4")]
    public partial class CounterGroupValue : object, System.ComponentModel.INotifyPropertyChanged {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string countervalue {
            get {
                return this.countervalueField;
            }
            set {
                if ((object.ReferenceEquals(this.countervalueField, value) != true)) {
                    this.countervalueField = value;
                    this.RaisePropertyChanged("countervalue");
                }
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("Get_Counter_APIcall_Avarage", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class Get_Counter_APIcall_AvarageRequest {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string groupValue;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("Get_Counter_APIcall_AvarageResponse", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class Get_Counter_APIcall_AvarageResponse {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public double Get_Counter_APIcall_AvarageResult;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("Set_CounterSettings", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class Set_CounterSettingsRequest {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public long counterID;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public CounterSettings counterSettings;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("Set_CounterSettingsResponse", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class Set_CounterSettingsResponse {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int Set_CounterSettingsResult;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://services.example/DORLELIO/Services/Debug/V4")]
    public partial class CounterSettings : object, System.ComponentModel.INotifyPropertyChanged {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public bool counterEnabled {
            get {
                return this.counterEnabledField;
            }
            set {
                if ((this.counterEnabledField.Equals(value) != true)) {
                    this.counterEnabledField = value;
                    this.RaisePropertyChanged("counterEnabled");
                }
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("Get_CounterSettings", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class Get_CounterSettingsRequest {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public long counterID;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlRootAttribute("Get_CounterSettingsResponse", Namespace="http://services.example/DORLELIO/Services/Debug/V4", IsNullable=false)]
    public partial class Get_CounterSettingsResponse {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public CounterSettings Get_CounterSettingsResult;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class BECWCFServiceHost_Debug_V4Client : System.ServiceModel.ClientBase<DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4>, DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4 {
        
        public BECWCFServiceHost_Debug_V4Client() {
        }
        
        public BECWCFServiceHost_Debug_V4Client(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public BECWCFServiceHost_Debug_V4Client(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public BECWCFServiceHost_Debug_V4Client(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public BECWCFServiceHost_Debug_V4Client(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.CheckLoginForDebugResponse DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.CheckLoginForDebug(DORLELIO_BECWCFService_Debug_V26_2_1_V4.CheckLoginForDebugRequest request) {
            return base.Channel.CheckLoginForDebug(request);
        }
        
        public bool CheckLoginForDebug(string Username, string Password) {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.CheckLoginForDebugRequest inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.CheckLoginForDebugRequest();
            inValue.Username = Username;
            inValue.Password = Password;
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.CheckLoginForDebugResponse retVal = ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).CheckLoginForDebug(inValue);
            return retVal.CheckLoginForDebugResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.CheckLoginForDebugResponse> DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.CheckLoginForDebugAsync(DORLELIO_BECWCFService_Debug_V26_2_1_V4.CheckLoginForDebugRequest request) {
            return base.Channel.CheckLoginForDebugAsync(request);
        }
        
        public System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.CheckLoginForDebugResponse> CheckLoginForDebugAsync(string Username, string Password) {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.CheckLoginForDebugRequest inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.CheckLoginForDebugRequest();
            inValue.Username = Username;
            inValue.Password = Password;
            return ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).CheckLoginForDebugAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.SetLoginForDebugResponse DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.SetLoginForDebug(DORLELIO_BECWCFService_Debug_V26_2_1_V4.SetLoginForDebugRequest request) {
            return base.Channel.SetLoginForDebug(request);
        }
        
        public bool SetLoginForDebug(string Username, string Password) {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.SetLoginForDebugRequest inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.SetLoginForDebugRequest();
            inValue.Username = Username;
            inValue.Password = Password;
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.SetLoginForDebugResponse retVal = ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).SetLoginForDebug(inValue);
            return retVal.SetLoginForDebugResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.SetLoginForDebugResponse> DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.SetLoginForDebugAsync(DORLELIO_BECWCFService_Debug_V26_2_1_V4.SetLoginForDebugRequest request) {
            return base.Channel.SetLoginForDebugAsync(request);
        }
        
        public System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.SetLoginForDebugResponse> SetLoginForDebugAsync(string Username, string Password) {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.SetLoginForDebugRequest inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.SetLoginForDebugRequest();
            inValue.Username = Username;
            inValue.Password = Password;
            return ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).SetLoginForDebugAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ServiceSettingsV4Response DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.Get_ServiceSettingsV4(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ServiceSettingsV4Request request) {
            return base.Channel.Get_ServiceSettingsV4(request);
        }
        
        public DORLELIO_BECWCFService_Debug_V26_2_1_V4.ServiceSettingsV4 Get_ServiceSettingsV4() {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ServiceSettingsV4Request inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ServiceSettingsV4Request();
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ServiceSettingsV4Response retVal = ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).Get_ServiceSettingsV4(inValue);
            return retVal.Get_ServiceSettingsV4Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ServiceSettingsV4Response> DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.Get_ServiceSettingsV4Async(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ServiceSettingsV4Request request) {
            return base.Channel.Get_ServiceSettingsV4Async(request);
        }
        
        public System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ServiceSettingsV4Response> Get_ServiceSettingsV4Async() {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ServiceSettingsV4Request inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ServiceSettingsV4Request();
            return ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).Get_ServiceSettingsV4Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_ServiceSettingsV4Response DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.Set_ServiceSettingsV4(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_ServiceSettingsV4Request request) {
            return base.Channel.Set_ServiceSettingsV4(request);
        }
        
        public int Set_ServiceSettingsV4(DORLELIO_BECWCFService_Debug_V26_2_1_V4.ServiceSettingsV4 NewServiceSettings) {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_ServiceSettingsV4Request inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_ServiceSettingsV4Request();
            inValue.NewServiceSettings = NewServiceSettings;
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_ServiceSettingsV4Response retVal = ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).Set_ServiceSettingsV4(inValue);
            return retVal.Set_ServiceSettingsV4Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_ServiceSettingsV4Response> DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.Set_ServiceSettingsV4Async(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_ServiceSettingsV4Request request) {
            return base.Channel.Set_ServiceSettingsV4Async(request);
        }
        
        public System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_ServiceSettingsV4Response> Set_ServiceSettingsV4Async(DORLELIO_BECWCFService_Debug_V26_2_1_V4.ServiceSettingsV4 NewServiceSettings) {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_ServiceSettingsV4Request inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_ServiceSettingsV4Request();
            inValue.NewServiceSettings = NewServiceSettings;
            return ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).Set_ServiceSettingsV4Async(inValue);
        }
        
        public int Exec_TimeSyncFromDBServer() {
            return base.Channel.Exec_TimeSyncFromDBServer();
        }
        
        public System.Threading.Tasks.Task<int> Exec_TimeSyncFromDBServerAsync() {
            return base.Channel.Exec_TimeSyncFromDBServerAsync();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_LicenseResponse DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.Set_License(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_LicenseRequest request) {
            return base.Channel.Set_License(request);
        }
        
        public _License Set_License(string LicenseText, string LicenseKey) {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_LicenseRequest inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_LicenseRequest();
            inValue.LicenseText = LicenseText;
            inValue.LicenseKey = LicenseKey;
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_LicenseResponse retVal = ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).Set_License(inValue);
            return retVal.Set_LicenseResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_LicenseResponse> DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.Set_LicenseAsync(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_LicenseRequest request) {
            return base.Channel.Set_LicenseAsync(request);
        }
        
        public System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_LicenseResponse> Set_LicenseAsync(string LicenseText, string LicenseKey) {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_LicenseRequest inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_LicenseRequest();
            inValue.LicenseText = LicenseText;
            inValue.LicenseKey = LicenseKey;
            return ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).Set_LicenseAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_LicenseResponse DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.Get_License(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_LicenseRequest request) {
            return base.Channel.Get_License(request);
        }
        
        public _License Get_License(ref string LicenseText, ref string LicenseKey) {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_LicenseRequest inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_LicenseRequest();
            inValue.LicenseText = LicenseText;
            inValue.LicenseKey = LicenseKey;
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_LicenseResponse retVal = ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).Get_License(inValue);
            LicenseText = retVal.LicenseText;
            LicenseKey = retVal.LicenseKey;
            return retVal.Get_LicenseResult;
        }
        
        public System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_LicenseResponse> Get_LicenseAsync(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_LicenseRequest request) {
            return base.Channel.Get_LicenseAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_RouteDataResponse DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.Reload_RouteData(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_RouteDataRequest request) {
            return base.Channel.Reload_RouteData(request);
        }
        
        public bool Reload_RouteData(string FinalProductNumber) {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_RouteDataRequest inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_RouteDataRequest();
            inValue.FinalProductNumber = FinalProductNumber;
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_RouteDataResponse retVal = ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).Reload_RouteData(inValue);
            return retVal.Reload_RouteDataResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_RouteDataResponse> DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.Reload_RouteDataAsync(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_RouteDataRequest request) {
            return base.Channel.Reload_RouteDataAsync(request);
        }
        
        public System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_RouteDataResponse> Reload_RouteDataAsync(string FinalProductNumber) {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_RouteDataRequest inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_RouteDataRequest();
            inValue.FinalProductNumber = FinalProductNumber;
            return ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).Reload_RouteDataAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_MachineDataResponse DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.Reload_MachineData(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_MachineDataRequest request) {
            return base.Channel.Reload_MachineData(request);
        }
        
        public bool Reload_MachineData(string IDProductionLine, string IDProductioncapacity) {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_MachineDataRequest inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_MachineDataRequest();
            inValue.IDProductionLine = IDProductionLine;
            inValue.IDProductioncapacity = IDProductioncapacity;
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_MachineDataResponse retVal = ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).Reload_MachineData(inValue);
            return retVal.Reload_MachineDataResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_MachineDataResponse> DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.Reload_MachineDataAsync(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_MachineDataRequest request) {
            return base.Channel.Reload_MachineDataAsync(request);
        }
        
        public System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_MachineDataResponse> Reload_MachineDataAsync(string IDProductionLine, string IDProductioncapacity) {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_MachineDataRequest inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_MachineDataRequest();
            inValue.IDProductionLine = IDProductionLine;
            inValue.IDProductioncapacity = IDProductioncapacity;
            return ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).Reload_MachineDataAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_OperationMatrixDataResponse DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.Reload_OperationMatrixData(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_OperationMatrixDataRequest request) {
            return base.Channel.Reload_OperationMatrixData(request);
        }
        
        public bool Reload_OperationMatrixData(string IDProductionLine, string IDProductioncapacity) {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_OperationMatrixDataRequest inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_OperationMatrixDataRequest();
            inValue.IDProductionLine = IDProductionLine;
            inValue.IDProductioncapacity = IDProductioncapacity;
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_OperationMatrixDataResponse retVal = ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).Reload_OperationMatrixData(inValue);
            return retVal.Reload_OperationMatrixDataResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_OperationMatrixDataResponse> DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.Reload_OperationMatrixDataAsync(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_OperationMatrixDataRequest request) {
            return base.Channel.Reload_OperationMatrixDataAsync(request);
        }
        
        public System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_OperationMatrixDataResponse> Reload_OperationMatrixDataAsync(string IDProductionLine, string IDProductioncapacity) {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_OperationMatrixDataRequest inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.Reload_OperationMatrixDataRequest();
            inValue.IDProductionLine = IDProductionLine;
            inValue.IDProductioncapacity = IDProductioncapacity;
            return ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).Reload_OperationMatrixDataAsync(inValue);
        }
        
        public bool DetachAPIDebugFileHandlers() {
            return base.Channel.DetachAPIDebugFileHandlers();
        }
        
        public System.Threading.Tasks.Task<bool> DetachAPIDebugFileHandlersAsync() {
            return base.Channel.DetachAPIDebugFileHandlersAsync();
        }
        
        public void Set_Settings_APICallDebug(bool APICallDebugEnable) {
            base.Channel.Set_Settings_APICallDebug(APICallDebugEnable);
        }
        
        public System.Threading.Tasks.Task Set_Settings_APICallDebugAsync(bool APICallDebugEnable) {
            return base.Channel.Set_Settings_APICallDebugAsync(APICallDebugEnable);
        }
        
        public bool Get_Settings_APICallDebug() {
            return base.Channel.Get_Settings_APICallDebug();
        }
        
        public System.Threading.Tasks.Task<bool> Get_Settings_APICallDebugAsync() {
            return base.Channel.Get_Settings_APICallDebugAsync();
        }
        
        public int Get_MessageSystem_EntryCount() {
            return base.Channel.Get_MessageSystem_EntryCount();
        }
        
        public System.Threading.Tasks.Task<int> Get_MessageSystem_EntryCountAsync() {
            return base.Channel.Get_MessageSystem_EntryCountAsync();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_MessageSystem_MessageTableResponse DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.Get_MessageSystem_MessageTable(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_MessageSystem_MessageTableRequest request) {
            return base.Channel.Get_MessageSystem_MessageTable(request);
        }
        
        public System.Data.DataSet Get_MessageSystem_MessageTable() {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_MessageSystem_MessageTableRequest inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_MessageSystem_MessageTableRequest();
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_MessageSystem_MessageTableResponse retVal = ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).Get_MessageSystem_MessageTable(inValue);
            return retVal.Get_MessageSystem_MessageTableResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_MessageSystem_MessageTableResponse> DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.Get_MessageSystem_MessageTableAsync(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_MessageSystem_MessageTableRequest request) {
            return base.Channel.Get_MessageSystem_MessageTableAsync(request);
        }
        
        public System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_MessageSystem_MessageTableResponse> Get_MessageSystem_MessageTableAsync() {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_MessageSystem_MessageTableRequest inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_MessageSystem_MessageTableRequest();
            return ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).Get_MessageSystem_MessageTableAsync(inValue);
        }
        
        public int Get_MessageSystem_Behavior() {
            return base.Channel.Get_MessageSystem_Behavior();
        }
        
        public System.Threading.Tasks.Task<int> Get_MessageSystem_BehaviorAsync() {
            return base.Channel.Get_MessageSystem_BehaviorAsync();
        }
        
        public void Set_MessageSystem_Behavior(int BehaviourType) {
            base.Channel.Set_MessageSystem_Behavior(BehaviourType);
        }
        
        public System.Threading.Tasks.Task Set_MessageSystem_BehaviorAsync(int BehaviourType) {
            return base.Channel.Set_MessageSystem_BehaviorAsync(BehaviourType);
        }
        
        public int Get_ProcessBufferData_EntryCount() {
            return base.Channel.Get_ProcessBufferData_EntryCount();
        }
        
        public System.Threading.Tasks.Task<int> Get_ProcessBufferData_EntryCountAsync() {
            return base.Channel.Get_ProcessBufferData_EntryCountAsync();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferData_MessageTableResponse DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.Get_ProcessBufferData_MessageTable(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferData_MessageTableRequest request) {
            return base.Channel.Get_ProcessBufferData_MessageTable(request);
        }
        
        public System.Data.DataSet Get_ProcessBufferData_MessageTable() {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferData_MessageTableRequest inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferData_MessageTableRequest();
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferData_MessageTableResponse retVal = ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).Get_ProcessBufferData_MessageTable(inValue);
            return retVal.Get_ProcessBufferData_MessageTableResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferData_MessageTableResponse> DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.Get_ProcessBufferData_MessageTableAsync(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferData_MessageTableRequest request) {
            return base.Channel.Get_ProcessBufferData_MessageTableAsync(request);
        }
        
        public System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferData_MessageTableResponse> Get_ProcessBufferData_MessageTableAsync() {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferData_MessageTableRequest inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferData_MessageTableRequest();
            return ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).Get_ProcessBufferData_MessageTableAsync(inValue);
        }
        
        public int Get_ProcessBufferData_Behavior() {
            return base.Channel.Get_ProcessBufferData_Behavior();
        }
        
        public System.Threading.Tasks.Task<int> Get_ProcessBufferData_BehaviorAsync() {
            return base.Channel.Get_ProcessBufferData_BehaviorAsync();
        }
        
        public void Set_ProcessBufferData_Behavior(int BehaviourType) {
            base.Channel.Set_ProcessBufferData_Behavior(BehaviourType);
        }
        
        public System.Threading.Tasks.Task Set_ProcessBufferData_BehaviorAsync(int BehaviourType) {
            return base.Channel.Set_ProcessBufferData_BehaviorAsync(BehaviourType);
        }
        
        public int Get_ProcessBufferMaterial_EntryCount() {
            return base.Channel.Get_ProcessBufferMaterial_EntryCount();
        }
        
        public System.Threading.Tasks.Task<int> Get_ProcessBufferMaterial_EntryCountAsync() {
            return base.Channel.Get_ProcessBufferMaterial_EntryCountAsync();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferMaterial_MessageTableResponse DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.Get_ProcessBufferMaterial_MessageTable(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferMaterial_MessageTableRequest request) {
            return base.Channel.Get_ProcessBufferMaterial_MessageTable(request);
        }
        
        public System.Data.DataSet Get_ProcessBufferMaterial_MessageTable() {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferMaterial_MessageTableRequest inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferMaterial_MessageTableRequest();
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferMaterial_MessageTableResponse retVal = ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).Get_ProcessBufferMaterial_MessageTable(inValue);
            return retVal.Get_ProcessBufferMaterial_MessageTableResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferMaterial_MessageTableResponse> DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.Get_ProcessBufferMaterial_MessageTableAsync(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferMaterial_MessageTableRequest request) {
            return base.Channel.Get_ProcessBufferMaterial_MessageTableAsync(request);
        }
        
        public System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferMaterial_MessageTableResponse> Get_ProcessBufferMaterial_MessageTableAsync() {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferMaterial_MessageTableRequest inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferMaterial_MessageTableRequest();
            return ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).Get_ProcessBufferMaterial_MessageTableAsync(inValue);
        }
        
        public int Get_ProcessBufferMaterial_Behavior() {
            return base.Channel.Get_ProcessBufferMaterial_Behavior();
        }
        
        public System.Threading.Tasks.Task<int> Get_ProcessBufferMaterial_BehaviorAsync() {
            return base.Channel.Get_ProcessBufferMaterial_BehaviorAsync();
        }
        
        public void Set_ProcessBufferMaterial_Behavior(int BehaviourType) {
            base.Channel.Set_ProcessBufferMaterial_Behavior(BehaviourType);
        }
        
        public System.Threading.Tasks.Task Set_ProcessBufferMaterial_BehaviorAsync(int BehaviourType) {
            return base.Channel.Set_ProcessBufferMaterial_BehaviorAsync(BehaviourType);
        }
        
        public int Get_ProcessBufferFailure_EntryCount() {
            return base.Channel.Get_ProcessBufferFailure_EntryCount();
        }
        
        public System.Threading.Tasks.Task<int> Get_ProcessBufferFailure_EntryCountAsync() {
            return base.Channel.Get_ProcessBufferFailure_EntryCountAsync();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferFailure_MessageTableResponse DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.Get_ProcessBufferFailure_MessageTable(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferFailure_MessageTableRequest request) {
            return base.Channel.Get_ProcessBufferFailure_MessageTable(request);
        }
        
        public System.Data.DataSet Get_ProcessBufferFailure_MessageTable() {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferFailure_MessageTableRequest inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferFailure_MessageTableRequest();
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferFailure_MessageTableResponse retVal = ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).Get_ProcessBufferFailure_MessageTable(inValue);
            return retVal.Get_ProcessBufferFailure_MessageTableResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferFailure_MessageTableResponse> DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.Get_ProcessBufferFailure_MessageTableAsync(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferFailure_MessageTableRequest request) {
            return base.Channel.Get_ProcessBufferFailure_MessageTableAsync(request);
        }
        
        public System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferFailure_MessageTableResponse> Get_ProcessBufferFailure_MessageTableAsync() {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferFailure_MessageTableRequest inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferFailure_MessageTableRequest();
            return ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).Get_ProcessBufferFailure_MessageTableAsync(inValue);
        }
        
        public int Get_ProcessBufferFailure_Behavior() {
            return base.Channel.Get_ProcessBufferFailure_Behavior();
        }
        
        public System.Threading.Tasks.Task<int> Get_ProcessBufferFailure_BehaviorAsync() {
            return base.Channel.Get_ProcessBufferFailure_BehaviorAsync();
        }
        
        public void Set_ProcessBufferFailure_Behavior(int BehaviourType) {
            base.Channel.Set_ProcessBufferFailure_Behavior(BehaviourType);
        }
        
        public System.Threading.Tasks.Task Set_ProcessBufferFailure_BehaviorAsync(int BehaviourType) {
            return base.Channel.Set_ProcessBufferFailure_BehaviorAsync(BehaviourType);
        }
        
        public int Get_ProcessBufferPseudoFailure_EntryCount() {
            return base.Channel.Get_ProcessBufferPseudoFailure_EntryCount();
        }
        
        public System.Threading.Tasks.Task<int> Get_ProcessBufferPseudoFailure_EntryCountAsync() {
            return base.Channel.Get_ProcessBufferPseudoFailure_EntryCountAsync();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferPseudoFailure_MessageTableResponse DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.Get_ProcessBufferPseudoFailure_MessageTable(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferPseudoFailure_MessageTableRequest request) {
            return base.Channel.Get_ProcessBufferPseudoFailure_MessageTable(request);
        }
        
        public System.Data.DataSet Get_ProcessBufferPseudoFailure_MessageTable() {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferPseudoFailure_MessageTableRequest inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferPseudoFailure_MessageTableRequest();
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferPseudoFailure_MessageTableResponse retVal = ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).Get_ProcessBufferPseudoFailure_MessageTable(inValue);
            return retVal.Get_ProcessBufferPseudoFailure_MessageTableResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferPseudoFailure_MessageTableResponse> DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.Get_ProcessBufferPseudoFailure_MessageTableAsync(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferPseudoFailure_MessageTableRequest request) {
            return base.Channel.Get_ProcessBufferPseudoFailure_MessageTableAsync(request);
        }
        
        public System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferPseudoFailure_MessageTableResponse> Get_ProcessBufferPseudoFailure_MessageTableAsync() {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferPseudoFailure_MessageTableRequest inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_ProcessBufferPseudoFailure_MessageTableRequest();
            return ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).Get_ProcessBufferPseudoFailure_MessageTableAsync(inValue);
        }
        
        public int Get_ProcessBufferPseudoFailure_Behavior() {
            return base.Channel.Get_ProcessBufferPseudoFailure_Behavior();
        }
        
        public System.Threading.Tasks.Task<int> Get_ProcessBufferPseudoFailure_BehaviorAsync() {
            return base.Channel.Get_ProcessBufferPseudoFailure_BehaviorAsync();
        }
        
        public void Set_ProcessBufferPseudoFailure_Behavior(int BehaviourType) {
            base.Channel.Set_ProcessBufferPseudoFailure_Behavior(BehaviourType);
        }
        
        public System.Threading.Tasks.Task Set_ProcessBufferPseudoFailure_BehaviorAsync(int BehaviourType) {
            return base.Channel.Set_ProcessBufferPseudoFailure_BehaviorAsync(BehaviourType);
        }
        
        public int Get_SerialCache_EntryCount() {
            return base.Channel.Get_SerialCache_EntryCount();
        }
        
        public System.Threading.Tasks.Task<int> Get_SerialCache_EntryCountAsync() {
            return base.Channel.Get_SerialCache_EntryCountAsync();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_SerialCache_EntryListResponse DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.Get_SerialCache_EntryList(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_SerialCache_EntryListRequest request) {
            return base.Channel.Get_SerialCache_EntryList(request);
        }
        
        public DORLELIO_BECWCFService_Debug_V26_2_1_V4.SerialCacheEntry[] Get_SerialCache_EntryList() {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_SerialCache_EntryListRequest inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_SerialCache_EntryListRequest();
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_SerialCache_EntryListResponse retVal = ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).Get_SerialCache_EntryList(inValue);
            return retVal.Get_SerialCache_EntryListResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_SerialCache_EntryListResponse> DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.Get_SerialCache_EntryListAsync(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_SerialCache_EntryListRequest request) {
            return base.Channel.Get_SerialCache_EntryListAsync(request);
        }
        
        public System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_SerialCache_EntryListResponse> Get_SerialCache_EntryListAsync() {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_SerialCache_EntryListRequest inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_SerialCache_EntryListRequest();
            return ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).Get_SerialCache_EntryListAsync(inValue);
        }
        
        public bool SerialCache_Clear() {
            return base.Channel.SerialCache_Clear();
        }
        
        public System.Threading.Tasks.Task<bool> SerialCache_ClearAsync() {
            return base.Channel.SerialCache_ClearAsync();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_Counter_APIcall_EntryListResponse DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.Get_Counter_APIcall_EntryList(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_Counter_APIcall_EntryListRequest request) {
            return base.Channel.Get_Counter_APIcall_EntryList(request);
        }
        
        public DORLELIO_BECWCFService_Debug_V26_2_1_V4.CounterGroupValue[] Get_Counter_APIcall_EntryList() {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_Counter_APIcall_EntryListRequest inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_Counter_APIcall_EntryListRequest();
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_Counter_APIcall_EntryListResponse retVal = ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).Get_Counter_APIcall_EntryList(inValue);
            return retVal.Get_Counter_APIcall_EntryListResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_Counter_APIcall_EntryListResponse> DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.Get_Counter_APIcall_EntryListAsync(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_Counter_APIcall_EntryListRequest request) {
            return base.Channel.Get_Counter_APIcall_EntryListAsync(request);
        }
        
        public System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_Counter_APIcall_EntryListResponse> Get_Counter_APIcall_EntryListAsync() {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_Counter_APIcall_EntryListRequest inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_Counter_APIcall_EntryListRequest();
            return ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).Get_Counter_APIcall_EntryListAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_Counter_APIcall_AvarageResponse DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.Get_Counter_APIcall_Avarage(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_Counter_APIcall_AvarageRequest request) {
            return base.Channel.Get_Counter_APIcall_Avarage(request);
        }
        
        public double Get_Counter_APIcall_Avarage(string groupValue) {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_Counter_APIcall_AvarageRequest inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_Counter_APIcall_AvarageRequest();
            inValue.groupValue = groupValue;
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_Counter_APIcall_AvarageResponse retVal = ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).Get_Counter_APIcall_Avarage(inValue);
            return retVal.Get_Counter_APIcall_AvarageResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_Counter_APIcall_AvarageResponse> DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.Get_Counter_APIcall_AvarageAsync(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_Counter_APIcall_AvarageRequest request) {
            return base.Channel.Get_Counter_APIcall_AvarageAsync(request);
        }
        
        public System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_Counter_APIcall_AvarageResponse> Get_Counter_APIcall_AvarageAsync(string groupValue) {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_Counter_APIcall_AvarageRequest inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_Counter_APIcall_AvarageRequest();
            inValue.groupValue = groupValue;
            return ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).Get_Counter_APIcall_AvarageAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_CounterSettingsResponse DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.Set_CounterSettings(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_CounterSettingsRequest request) {
            return base.Channel.Set_CounterSettings(request);
        }
        
        public int Set_CounterSettings(long counterID, DORLELIO_BECWCFService_Debug_V26_2_1_V4.CounterSettings counterSettings) {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_CounterSettingsRequest inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_CounterSettingsRequest();
            inValue.counterID = counterID;
            inValue.counterSettings = counterSettings;
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_CounterSettingsResponse retVal = ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).Set_CounterSettings(inValue);
            return retVal.Set_CounterSettingsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_CounterSettingsResponse> DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.Set_CounterSettingsAsync(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_CounterSettingsRequest request) {
            return base.Channel.Set_CounterSettingsAsync(request);
        }
        
        public System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_CounterSettingsResponse> Set_CounterSettingsAsync(long counterID, DORLELIO_BECWCFService_Debug_V26_2_1_V4.CounterSettings counterSettings) {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_CounterSettingsRequest inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.Set_CounterSettingsRequest();
            inValue.counterID = counterID;
            inValue.counterSettings = counterSettings;
            return ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).Set_CounterSettingsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_CounterSettingsResponse DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.Get_CounterSettings(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_CounterSettingsRequest request) {
            return base.Channel.Get_CounterSettings(request);
        }
        
        public DORLELIO_BECWCFService_Debug_V26_2_1_V4.CounterSettings Get_CounterSettings(long counterID) {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_CounterSettingsRequest inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_CounterSettingsRequest();
            inValue.counterID = counterID;
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_CounterSettingsResponse retVal = ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).Get_CounterSettings(inValue);
            return retVal.Get_CounterSettingsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_CounterSettingsResponse> DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4.Get_CounterSettingsAsync(DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_CounterSettingsRequest request) {
            return base.Channel.Get_CounterSettingsAsync(request);
        }
        
        public System.Threading.Tasks.Task<DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_CounterSettingsResponse> Get_CounterSettingsAsync(long counterID) {
            DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_CounterSettingsRequest inValue = new DORLELIO_BECWCFService_Debug_V26_2_1_V4.Get_CounterSettingsRequest();
            inValue.counterID = counterID;
            return ((DORLELIO_BECWCFService_Debug_V26_2_1_V4.IBECWCFServiceHost_Debug_V4)(this)).Get_CounterSettingsAsync(inValue);
        }
    }
}
