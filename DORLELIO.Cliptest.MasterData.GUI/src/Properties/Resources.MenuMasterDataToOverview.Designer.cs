namespace DORLELIO.Cliptest.MasterData.GUI.Properties {
    public partial class Resources {
        
        public static string MenuMasterDataDelete {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(32186), resourceCulture);
            }
        }
        
        public static string MenuMasterDataGet {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(32230), resourceCulture);
            }
        }
        
        public static string MenuMasterDataOverview {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(32268), resourceCulture);
            }
        }
        
        public static string MenuMasterDataSet {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(32316), resourceCulture);
            }
        }
        
        public static string MenuMatrixConfiguration {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(32354), resourceCulture);
            }
        }
        
        public static string MenuModules {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(32404), resourceCulture);
            }
        }
        
        public static string MenuOverview {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(32430), resourceCulture);
            }
        }
        
        public static string MenuSAPImport {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(32458), resourceCulture);
            }
        }
        
        public static string MenuSettings {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(32488), resourceCulture);
            }
        }
        
        public static string MenuTools {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(32516), resourceCulture);
            }
        }
        
        public static string MenuToolsClipExchange {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(32538), resourceCulture);
            }
        }
        
        public static string MenuToolsClipExchangeClick {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(32584), resourceCulture);
            }
        }
        
        public static string MenuToolsClipExchangeManual {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(32640), resourceCulture);
            }
        }
        
        public static string ModuleDataAdd {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(32698), resourceCulture);
            }
        }
        
        public static string ModuleDataAssignedLEDNumbers {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(32728), resourceCulture);
            }
        }
        
        public static string ModuleDataDelete {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(32788), resourceCulture);
            }
        }
        
        public static string ModuleDataErrorHeader {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(32824), resourceCulture);
            }
        }
        
        public static string ModuleDataErrorLEDUnique {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(32870), resourceCulture);
            }
        }
        
        public static string ModuleDataInvalidMessage {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(32922), resourceCulture);
            }
        }
        
        public static string ModuleDataInvalidTitle {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(32974), resourceCulture);
            }
        }
        
        public static string ModuleDataLED {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(33022), resourceCulture);
            }
        }
        
        public static string ModuleDataLEDDescription {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(33052), resourceCulture);
            }
        }
        
        public static string ModuleDataLEDNotFoundOnBoard {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(33104), resourceCulture);
            }
        }
        
        public static string ModulesActionsHeader {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(33164), resourceCulture);
            }
        }
        
        public static string ModulesAdd {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(33208), resourceCulture);
            }
        }
        
        public static string ModulesDefaultModuleNumber {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(33232), resourceCulture);
            }
        }
        
        public static string ModulesDelete {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(33288), resourceCulture);
            }
        }
        
        public static string ModulesDiscardChangesMessage {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(33318), resourceCulture);
            }
        }
        
        public static string ModulesDiscardChangesTitle {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(33378), resourceCulture);
            }
        }
        
        public static string ModulesErrorHeader {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(33434), resourceCulture);
            }
        }
        
        public static string ModulesErrorInnerErrors {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(33474), resourceCulture);
            }
        }
        
        public static string ModulesErrorNoItems {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(33524), resourceCulture);
            }
        }
        
        public static string ModulesErrorNumberDefault {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(33566), resourceCulture);
            }
        }
        
        public static string ModulesErrorNumberEmpty {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(33620), resourceCulture);
            }
        }
        
        public static string ModulesErrorNumberUnique {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(33670), resourceCulture);
            }
        }
        
        public static string ModulesHintInnerHints {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(33722), resourceCulture);
            }
        }
        
        public static string ModulesLEDHeader {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(33768), resourceCulture);
            }
        }
        
        public static string ModulesLoad {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(33804), resourceCulture);
            }
        }
        
        public static string ModulesLoadProgressMessage {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(33830), resourceCulture);
            }
        }
        
        public static string ModulesLoadProgressTitle {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(33886), resourceCulture);
            }
        }
        
        public static string ModulesNumber {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(33938), resourceCulture);
            }
        }
        
        public static string ModulesNumberDescription {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(33968), resourceCulture);
            }
        }
        
        public static string ModulesNumberHeader {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(34020), resourceCulture);
            }
        }
        
        public static string ModulesOverrideMessage {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(34062), resourceCulture);
            }
        }
        
        public static string ModulesOverrideTitle {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(34110), resourceCulture);
            }
        }
        
        public static string ModulesSave {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(34154), resourceCulture);
            }
        }
        
        public static string ModulesSaveProgressMessage {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(34180), resourceCulture);
            }
        }
        
        public static string ModulesSaveProgressTitle {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(34236), resourceCulture);
            }
        }
        
        public static string NetworkInterfaceWarningMessage {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(34288), resourceCulture);
            }
        }
        
        public static string NetworkInterfaceWarningTitle {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(34352), resourceCulture);
            }
        }
        
        public static string OverviewDeleteBoardMessage {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(34412), resourceCulture);
            }
        }
        
        public static string OverviewDeleteBoardTitle {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(34468), resourceCulture);
            }
        }
        
        public static string OverviewDeleteClipMessage {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(34520), resourceCulture);
            }
        }
        
        public static string OverviewDeleteClipMessageDepending {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(34574), resourceCulture);
            }
        }
        
        public static string OverviewDeleteClipTitle {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(34646), resourceCulture);
            }
        }
        
        public static string OverviewDeleteClipToTestMessage {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(34696), resourceCulture);
            }
        }
        
        public static string OverviewDeleteClipToTestTitle {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(34762), resourceCulture);
            }
        }
        
        public static string OverviewDeleteKSKTypeMessage {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(34824), resourceCulture);
            }
        }
        
        public static string OverviewDeleteKSKTypeMessageDepending {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(34884), resourceCulture);
            }
        }
        
        public static string OverviewDeleteKSKTypeTitle {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(34962), resourceCulture);
            }
        }
        
        public static string OverviewDeleteMessageDepending {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(35018), resourceCulture);
            }
        }
        
        public static string OverviewDeleteMessageDependingDatabase {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringTable.Get(35082), resourceCulture);
            }
        }
    }
}
