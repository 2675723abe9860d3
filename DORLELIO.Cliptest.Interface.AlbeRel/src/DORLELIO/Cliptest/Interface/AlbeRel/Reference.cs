namespace DORLELIO.Cliptest.Interface.AlbeRel {
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.7.3062.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/DORLELIO.Works.BEC2.Service.Library")]
    public partial class ServiceSettingsV4 {
        
        private bool aPIDebugLogField;
        
        private bool aPIDebugLogFieldSpecified;
        
        private int cache_SerialNumber_ImplementationField;
        
        private bool cache_SerialNumber_ImplementationFieldSpecified;
        
        private int cache_SerialNumber_Preload_CountField;
        
        private bool cache_SerialNumber_Preload_CountFieldSpecified;
        
        private string cache_SerialNumber_Server_HostnameField;
        
        private int cache_SerialNumber_Server_PortField;
        
        private bool cache_SerialNumber_Server_PortFieldSpecified;
        
        private int cache_SerialNumber_TTLField;
        
        private bool cache_SerialNumber_TTLFieldSpecified;
        
        private int cleanUpCycleInmsField;
        
        private bool cleanUpCycleInmsFieldSpecified;
        
        private string cleanUp_OldTempBufferTimeoutField;
        
        private string dBConnectionStringField;
        
        private int dBWatchDogCycleInmsField;
        
        private bool dBWatchDogCycleInmsFieldSpecified;
        
        private int dataBufferBehaviourField;
        
        private bool dataBufferBehaviourFieldSpecified;
        
        private string defaultLogPathField;
        
        private bool extendedDebug_EnableField;
        
        private bool extendedDebug_EnableFieldSpecified;
        
        private int failureBufferBehaviourField;
        
        private bool failureBufferBehaviourFieldSpecified;
        
        private int materialBufferBehaviourField;
        
        private bool materialBufferBehaviourFieldSpecified;
        
        private int messageSystemBehaviourField;
        
        private bool messageSystemBehaviourFieldSpecified;
        
        private int processDataBufferCycleInmsField;
        
        private bool processDataBufferCycleInmsFieldSpecified;
        
        private int processFailureBufferCycleInmsField;
        
        private bool processFailureBufferCycleInmsFieldSpecified;
        
        private int processMaterialBufferCycleInmsField;
        
        private bool processMaterialBufferCycleInmsFieldSpecified;
        
        private int processPseudoFailureBufferCycleInmsField;
        
        private bool processPseudoFailureBufferCycleInmsFieldSpecified;
        
        private int pseudoFailureBufferBehaviourField;
        
        private bool pseudoFailureBufferBehaviourFieldSpecified;

        private bool serviceSimulationField;
        
        private bool serviceSimulationFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool APIDebugLog {
            get {
                return this.aPIDebugLogField;
            }
            set {
                this.aPIDebugLogField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool APIDebugLogSpecified {
            get {
                return this.aPIDebugLogFieldSpecified;
            }
            set {
                this.aPIDebugLogFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int Cache_SerialNumber_Implementation {
            get {
                return this.cache_SerialNumber_ImplementationField;
            }
            set {
                this.cache_SerialNumber_ImplementationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Cache_SerialNumber_ImplementationSpecified {
            get {
                return this.cache_SerialNumber_ImplementationFieldSpecified;
            }
            set {
                this.cache_SerialNumber_ImplementationFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int Cache_SerialNumber_Preload_Count {
            get {
                return this.cache_SerialNumber_Preload_CountField;
            }
            set {
                this.cache_SerialNumber_Preload_CountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Cache_SerialNumber_Preload_CountSpecified {
            get {
                return this.cache_SerialNumber_Preload_CountFieldSpecified;
            }
            set {
                this.cache_SerialNumber_Preload_CountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public string Cache_SerialNumber_Server_Hostname {
            get {
                return this.cache_SerialNumber_Server_HostnameField;
            }
            set {
                this.cache_SerialNumber_Server_HostnameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public int Cache_SerialNumber_Server_Port {
            get {
                return this.cache_SerialNumber_Server_PortField;
            }
            set {
                this.cache_SerialNumber_Server_PortField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Cache_SerialNumber_Server_PortSpecified {
            get {
                return this.cache_SerialNumber_Server_PortFieldSpecified;
            }
            set {
                this.cache_SerialNumber_Server_PortFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public int Cache_SerialNumber_TTL {
            get {
                return this.cache_SerialNumber_TTLField;
            }
            set {
                this.cache_SerialNumber_TTLField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Cache_SerialNumber_TTLSpecified {
            get {
                return this.cache_SerialNumber_TTLFieldSpecified;
            }
            set {
                this.cache_SerialNumber_TTLFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public int CleanUpCycleInms {
            get {
                return this.cleanUpCycleInmsField;
            }
            set {
                this.cleanUpCycleInmsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CleanUpCycleInmsSpecified {
            get {
                return this.cleanUpCycleInmsFieldSpecified;
            }
            set {
                this.cleanUpCycleInmsFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="duration", Order=7)]
        public string CleanUp_OldTempBufferTimeout {
            get {
                return this.cleanUp_OldTempBufferTimeoutField;
            }
            set {
                this.cleanUp_OldTempBufferTimeoutField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=8)]
        public string DBConnectionString {
            get {
                return this.dBConnectionStringField;
            }
            set {
                this.dBConnectionStringField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public int DBWatchDogCycleInms {
            get {
                return this.dBWatchDogCycleInmsField;
            }
            set {
                this.dBWatchDogCycleInmsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DBWatchDogCycleInmsSpecified {
            get {
                return this.dBWatchDogCycleInmsFieldSpecified;
            }
            set {
                this.dBWatchDogCycleInmsFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public int DataBufferBehaviour {
            get {
                return this.dataBufferBehaviourField;
            }
            set {
                this.dataBufferBehaviourField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DataBufferBehaviourSpecified {
            get {
                return this.dataBufferBehaviourFieldSpecified;
            }
            set {
                this.dataBufferBehaviourFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=11)]
        public string DefaultLogPath {
            get {
                return this.defaultLogPathField;
            }
            set {
                this.defaultLogPathField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public bool ExtendedDebug_Enable {
            get {
                return this.extendedDebug_EnableField;
            }
            set {
                this.extendedDebug_EnableField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ExtendedDebug_EnableSpecified {
            get {
                return this.extendedDebug_EnableFieldSpecified;
            }
            set {
                this.extendedDebug_EnableFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public int FailureBufferBehaviour {
            get {
                return this.failureBufferBehaviourField;
            }
            set {
                this.failureBufferBehaviourField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FailureBufferBehaviourSpecified {
            get {
                return this.failureBufferBehaviourFieldSpecified;
            }
            set {
                this.failureBufferBehaviourFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public int MaterialBufferBehaviour {
            get {
                return this.materialBufferBehaviourField;
            }
            set {
                this.materialBufferBehaviourField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaterialBufferBehaviourSpecified {
            get {
                return this.materialBufferBehaviourFieldSpecified;
            }
            set {
                this.materialBufferBehaviourFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public int MessageSystemBehaviour {
            get {
                return this.messageSystemBehaviourField;
            }
            set {
                this.messageSystemBehaviourField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MessageSystemBehaviourSpecified {
            get {
                return this.messageSystemBehaviourFieldSpecified;
            }
            set {
                this.messageSystemBehaviourFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public int ProcessDataBufferCycleInms {
            get {
                return this.processDataBufferCycleInmsField;
            }
            set {
                this.processDataBufferCycleInmsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProcessDataBufferCycleInmsSpecified {
            get {
                return this.processDataBufferCycleInmsFieldSpecified;
            }
            set {
                this.processDataBufferCycleInmsFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=17)]
        public int ProcessFailureBufferCycleInms {
            get {
                return this.processFailureBufferCycleInmsField;
            }
            set {
                this.processFailureBufferCycleInmsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProcessFailureBufferCycleInmsSpecified {
            get {
                return this.processFailureBufferCycleInmsFieldSpecified;
            }
            set {
                this.processFailureBufferCycleInmsFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public int ProcessMaterialBufferCycleInms {
            get {
                return this.processMaterialBufferCycleInmsField;
            }
            set {
                this.processMaterialBufferCycleInmsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProcessMaterialBufferCycleInmsSpecified {
            get {
                return this.processMaterialBufferCycleInmsFieldSpecified;
            }
            set {
                this.processMaterialBufferCycleInmsFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=19)]
        public int ProcessPseudoFailureBufferCycleInms {
            get {
                return this.processPseudoFailureBufferCycleInmsField;
            }
            set {
                this.processPseudoFailureBufferCycleInmsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProcessPseudoFailureBufferCycleInmsSpecified {
            get {
                return this.processPseudoFailureBufferCycleInmsFieldSpecified;
            }
            set {
                this.processPseudoFailureBufferCycleInmsFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=20)]
        public int PseudoFailureBufferBehaviour {
            get {
                return this.pseudoFailureBufferBehaviourField;
            }
            set {
                this.pseudoFailureBufferBehaviourField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PseudoFailureBufferBehaviourSpecified {
            get {
                return this.pseudoFailureBufferBehaviourFieldSpecified;
            }
            set {
                this.pseudoFailureBufferBehaviourFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=21)]
        public bool ServiceSimulation {
            get {
                return this.serviceSimulationField;
            }
            set {
                this.serviceSimulationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ServiceSimulationSpecified {
            get {
                return this.serviceSimulationFieldSpecified;
            }
            set {
                this.serviceSimulationFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.7.3062.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/DORLELIO.Works.BEC2.Service.Library")]
    public partial class CounterSettings {
        
        private bool enabledField;
        
        private bool enabledFieldSpecified;
        
        private int groupTypeField;
        
        private bool groupTypeFieldSpecified;
        
        private int maxValuesPerGroupField;
        
        private bool maxValuesPerGroupFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool Enabled {
            get {
                return this.enabledField;
            }
            set {
                this.enabledField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EnabledSpecified {
            get {
                return this.enabledFieldSpecified;
            }
            set {
                this.enabledFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int GroupType {
            get {
                return this.groupTypeField;
            }
            set {
                this.groupTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GroupTypeSpecified {
            get {
                return this.groupTypeFieldSpecified;
            }
            set {
                this.groupTypeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int MaxValuesPerGroup {
            get {
                return this.maxValuesPerGroupField;
            }
            set {
                this.maxValuesPerGroupField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaxValuesPerGroupSpecified {
            get {
                return this.maxValuesPerGroupFieldSpecified;
            }
            set {
                this.maxValuesPerGroupFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.7.3062.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/DORLELIO.Works.BEC2.Service.Library")]
    public partial class CounterGroupValue {
        
        private string _groupStringField;
        
        private System.DateTime _timeGroupValueField;
        
        private bool _timeGroupValueFieldSpecified;
        
        private long _valueField;
        
        private bool _valueFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public string _groupString {
            get {
                return this._groupStringField;
            }
            set {
                this._groupStringField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public System.DateTime _timeGroupValue {
            get {
                return this._timeGroupValueField;
            }
            set {
                this._timeGroupValueField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool _timeGroupValueSpecified {
            get {
                return this._timeGroupValueFieldSpecified;
            }
            set {
                this._timeGroupValueFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public long _value {
            get {
                return this._valueField;
            }
            set {
                this._valueField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool _valueSpecified {
            get {
                return this._valueFieldSpecified;
            }
            set {
                this._valueFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.7.3062.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/DORLELIO.Works.BEC2.Service.Library")]
    public partial class SerialCacheEntry {
        
        private string customerSerialNumberField;
        
        private string parentSerialnumberField;
        
        private System.Nullable<System.DateTime> processTimeField;
        
        private bool processTimeFieldSpecified;
        
        private string productNumberField;
        
        private string serialnumberField;
        
        private System.Nullable<long> statusField;
        
        private bool statusFieldSpecified;
        
        private string trackMachineClassField;
        
        private System.Nullable<long> trackMachineClassIDField;
        
        private bool trackMachineClassIDFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public string CustomerSerialNumber {
            get {
                return this.customerSerialNumberField;
            }
            set {
                this.customerSerialNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public string ParentSerialnumber {
            get {
                return this.parentSerialnumberField;
            }
            set {
                this.parentSerialnumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public System.Nullable<System.DateTime> ProcessTime {
            get {
                return this.processTimeField;
            }
            set {
                this.processTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProcessTimeSpecified {
            get {
                return this.processTimeFieldSpecified;
            }
            set {
                this.processTimeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public string ProductNumber {
            get {
                return this.productNumberField;
            }
            set {
                this.productNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=4)]
        public string Serialnumber {
            get {
                return this.serialnumberField;
            }
            set {
                this.serialnumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=5)]
        public System.Nullable<long> Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StatusSpecified {
            get {
                return this.statusFieldSpecified;
            }
            set {
                this.statusFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=6)]
        public string TrackMachineClass {
            get {
                return this.trackMachineClassField;
            }
            set {
                this.trackMachineClassField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=7)]
        public System.Nullable<long> TrackMachineClassID {
            get {
                return this.trackMachineClassIDField;
            }
            set {
                this.trackMachineClassIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TrackMachineClassIDSpecified {
            get {
                return this.trackMachineClassIDFieldSpecified;
            }
            set {
                this.trackMachineClassIDFieldSpecified = value;
            }
        }
    }
}
