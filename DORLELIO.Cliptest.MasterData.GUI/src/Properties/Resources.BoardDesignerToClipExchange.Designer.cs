namespace DORLELIO.Cliptest.MasterData.GUI.Properties {
    public partial class Resources {
        
        public static string BoardDesignerClipPositioningErrorTitle {
            get {
                return ResourceManager.GetString("BoardDesignerClipPositioningErrorTitle", resourceCulture);
            }
        }
        
        public static string BoardDesignerClipPositioningFormatMessage {
            get {
                return ResourceManager.GetString("BoardDesignerClipPositioningFormatMessage", resourceCulture);
            }
        }
        
        public static string BoardDesignerClipPositioningLoadImage {
            get {
                return ResourceManager.GetString("BoardDesignerClipPositioningLoadImage", resourceCulture);
            }
        }
        
        public static string BoardDesignerClipPositioningLoadProgressMessage {
            get {
                return ResourceManager.GetString("BoardDesignerClipPositioningLoadProgressMessage", resourceCulture);
            }
        }
        
        public static string BoardDesignerClipPositioningLoadProgressTitle {
            get {
                return ResourceManager.GetString("BoardDesignerClipPositioningLoadProgressTitle", resourceCulture);
            }
        }
        
        public static string BoardDesignerClipPositioningPastePositions {
            get {
                return ResourceManager.GetString("BoardDesignerClipPositioningPastePositions", resourceCulture);
            }
        }
        
        public static string BoardDesignerClipPositioningResetPositions {
            get {
                return ResourceManager.GetString("BoardDesignerClipPositioningResetPositions", resourceCulture);
            }
        }
        
        public static string BoardDesignerClipPositioningResetWarningMessage {
            get {
                return ResourceManager.GetString("BoardDesignerClipPositioningResetWarningMessage", resourceCulture);
            }
        }
        
        public static string BoardDesignerClipPositioningResetWarningTitle {
            get {
                return ResourceManager.GetString("BoardDesignerClipPositioningResetWarningTitle", resourceCulture);
            }
        }
        
        public static string BoardDesignerClipPositioningSave {
            get {
                return ResourceManager.GetString("BoardDesignerClipPositioningSave", resourceCulture);
            }
        }
        
        public static string BoardDesignerClipPositioningSaveProgressMessage {
            get {
                return ResourceManager.GetString("BoardDesignerClipPositioningSaveProgressMessage", resourceCulture);
            }
        }
        
        public static string BoardDesignerClipPositioningSaveProgressTitle {
            get {
                return ResourceManager.GetString("BoardDesignerClipPositioningSaveProgressTitle", resourceCulture);
            }
        }
        
        public static string BoardDesignerClipPositioningSaveWarningMessage {
            get {
                return ResourceManager.GetString("BoardDesignerClipPositioningSaveWarningMessage", resourceCulture);
            }
        }
        
        public static string BoardDesignerClipPositioningSaveWarningTitle {
            get {
                return ResourceManager.GetString("BoardDesignerClipPositioningSaveWarningTitle", resourceCulture);
            }
        }
        
        public static string BoardDesignerClipPositioningSelectBoard {
            get {
                return ResourceManager.GetString("BoardDesignerClipPositioningSelectBoard", resourceCulture);
            }
        }
        
        public static string BoardDesignerClipPositioningSizeMessage {
            get {
                return ResourceManager.GetString("BoardDesignerClipPositioningSizeMessage", resourceCulture);
            }
        }
        
        public static string BoardDesignerClipPositioningZoomIsEnabled {
            get {
                return ResourceManager.GetString("BoardDesignerClipPositioningZoomIsEnabled", resourceCulture);
            }
        }
        
        public static string BoardDesignerMatrixConfigurationInvalidCoordinates {
            get {
                return ResourceManager.GetString("BoardDesignerMatrixConfigurationInvalidCoordinates", resourceCulture);
            }
        }
        
        public static string BoardDesignerMatrixConfigurationLoadProgressMessage {
            get {
                return ResourceManager.GetString("BoardDesignerMatrixConfigurationLoadProgressMessage", resourceCulture);
            }
        }
        
        public static string BoardDesignerMatrixConfigurationLoadProgressTitle {
            get {
                return ResourceManager.GetString("BoardDesignerMatrixConfigurationLoadProgressTitle", resourceCulture);
            }
        }
        
        public static string BoardDesignerMatrixConfigurationSaveProgressMessage {
            get {
                return ResourceManager.GetString("BoardDesignerMatrixConfigurationSaveProgressMessage", resourceCulture);
            }
        }
        
        public static string BoardDesignerMatrixConfigurationSaveProgressTitle {
            get {
                return ResourceManager.GetString("BoardDesignerMatrixConfigurationSaveProgressTitle", resourceCulture);
            }
        }
        
        public static string BoardDesignerMatrixConfigurationSetErrorMessage {
            get {
                return ResourceManager.GetString("BoardDesignerMatrixConfigurationSetErrorMessage", resourceCulture);
            }
        }
        
        public static string BoardDesignerMatrixConfigurationSetErrorTitle {
            get {
                return ResourceManager.GetString("BoardDesignerMatrixConfigurationSetErrorTitle", resourceCulture);
            }
        }
        
        public static string BoardTeachingBoardNameEmpty {
            get {
                return ResourceManager.GetString("BoardTeachingBoardNameEmpty", resourceCulture);
            }
        }
        
        public static string BoardTeachingCurrentPinStatusHeader {
            get {
                return ResourceManager.GetString("BoardTeachingCurrentPinStatusHeader", resourceCulture);
            }
        }
        
        public static string BoardTeachingCurrentPinStatusHeaderAddress {
            get {
                return ResourceManager.GetString("BoardTeachingCurrentPinStatusHeaderAddress", resourceCulture);
            }
        }
        
        public static string BoardTeachingCurrentPinStatusHeaderBoard {
            get {
                return ResourceManager.GetString("BoardTeachingCurrentPinStatusHeaderBoard", resourceCulture);
            }
        }
        
        public static string BoardTeachingCurrentPinStatusHeaderForceTest {
            get {
                return ResourceManager.GetString("BoardTeachingCurrentPinStatusHeaderForceTest", resourceCulture);
            }
        }
        
        public static string BoardTeachingCurrentPinStatusHeaderKSKType {
            get {
                return ResourceManager.GetString("BoardTeachingCurrentPinStatusHeaderKSKType", resourceCulture);
            }
        }
        
        public static string BoardTeachingCurrentPinStatusHeaderLED {
            get {
                return ResourceManager.GetString("BoardTeachingCurrentPinStatusHeaderLED", resourceCulture);
            }
        }
        
        public static string BoardTeachingLastClipAddress {
            get {
                return ResourceManager.GetString("BoardTeachingLastClipAddress", resourceCulture);
            }
        }
        
        public static string BoardTeachingLastClipEmpty {
            get {
                return ResourceManager.GetString("BoardTeachingLastClipEmpty", resourceCulture);
            }
        }
        
        public static string BoardTeachingLastClipHeader {
            get {
                return ResourceManager.GetString("BoardTeachingLastClipHeader", resourceCulture);
            }
        }
        
        public static string BoardTeachingLastClipLED {
            get {
                return ResourceManager.GetString("BoardTeachingLastClipLED", resourceCulture);
            }
        }
        
        public static string BoardTeachingNextCoordinates {
            get {
                return ResourceManager.GetString("BoardTeachingNextCoordinates", resourceCulture);
            }
        }
        
        public static string BoardTeachingNextCoordinatesX {
            get {
                return ResourceManager.GetString("BoardTeachingNextCoordinatesX", resourceCulture);
            }
        }
        
        public static string BoardTeachingNextCoordinatesY {
            get {
                return ResourceManager.GetString("BoardTeachingNextCoordinatesY", resourceCulture);
            }
        }
        
        public static string BoardTeachingNextLED {
            get {
                return ResourceManager.GetString("BoardTeachingNextLED", resourceCulture);
            }
        }
        
        public static string BoardTeachingSettings {
            get {
                return ResourceManager.GetString("BoardTeachingSettings", resourceCulture);
            }
        }
        
        public static string BoardTeachingSettingsBoardName {
            get {
                return ResourceManager.GetString("BoardTeachingSettingsBoardName", resourceCulture);
            }
        }
        
        public static string BoardTeachingSettingsChangeBoardName {
            get {
                return ResourceManager.GetString("BoardTeachingSettingsChangeBoardName", resourceCulture);
            }
        }
        
        public static string BoardTeachingSettingsChangeKSKType {
            get {
                return ResourceManager.GetString("BoardTeachingSettingsChangeKSKType", resourceCulture);
            }
        }
        
        public static string BoardTeachingSettingsCurrentBoard {
            get {
                return ResourceManager.GetString("BoardTeachingSettingsCurrentBoard", resourceCulture);
            }
        }
        
        public static string BoardTeachingSettingsCurrentKSKType {
            get {
                return ResourceManager.GetString("BoardTeachingSettingsCurrentKSKType", resourceCulture);
            }
        }
        
        public static string BoardTeachingSettingsForceTest {
            get {
                return ResourceManager.GetString("BoardTeachingSettingsForceTest", resourceCulture);
            }
        }
        
        public static string BoardTeachingSettingsKSKType {
            get {
                return ResourceManager.GetString("BoardTeachingSettingsKSKType", resourceCulture);
            }
        }
        
        public static string BoardTeachingSettingsUniqueAddressesRequired {
            get {
                return ResourceManager.GetString("BoardTeachingSettingsUniqueAddressesRequired", resourceCulture);
            }
        }
        
        public static string BoardTeachingSettingsUseKSKType {
            get {
                return ResourceManager.GetString("BoardTeachingSettingsUseKSKType", resourceCulture);
            }
        }
        
        public static string BoardTeachingUniqueAddressMessage {
            get {
                return ResourceManager.GetString("BoardTeachingUniqueAddressMessage", resourceCulture);
            }
        }
        
        public static string ButtonCancel {
            get {
                return ResourceManager.GetString("ButtonCancel", resourceCulture);
            }
        }
        
        public static string ButtonNO {
            get {
                return ResourceManager.GetString("ButtonNO", resourceCulture);
            }
        }
        
        public static string ButtonOK {
            get {
                return ResourceManager.GetString("ButtonOK", resourceCulture);
            }
        }
        
        public static string ButtonReset {
            get {
                return ResourceManager.GetString("ButtonReset", resourceCulture);
            }
        }
        
        public static string ButtonSave {
            get {
                return ResourceManager.GetString("ButtonSave", resourceCulture);
            }
        }
        
        public static string ButtonStart {
            get {
                return ResourceManager.GetString("ButtonStart", resourceCulture);
            }
        }
        
        public static string ButtonStop {
            get {
                return ResourceManager.GetString("ButtonStop", resourceCulture);
            }
        }
        
        public static string ButtonYES {
            get {
                return ResourceManager.GetString("ButtonYES", resourceCulture);
            }
        }

        public static string ClientIsNotSubscribedError {
            get {
                return ResourceManager.GetString("ClientIsNotSubscribedError", resourceCulture);
            }
        }
        
        public static string ClipExchangeButtonExchange {
            get {
                return ResourceManager.GetString("ClipExchangeButtonExchange", resourceCulture);
            }
        }
    }
}
