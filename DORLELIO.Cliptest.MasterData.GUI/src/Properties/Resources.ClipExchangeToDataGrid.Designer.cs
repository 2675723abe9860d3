namespace DORLELIO.Cliptest.MasterData.GUI.Properties {
    public partial class Resources {
        
        public static string ClipExchangeButtonNext {
            get {
                return ResourceManager.GetString("ClipExchangeButtonNext", resourceCulture);
            }
        }
        
        public static string ClipExchangeButtonPrevious {
            get {
                return ResourceManager.GetString("ClipExchangeButtonPrevious", resourceCulture);
            }
        }
        
        public static string ClipExchangeButtonRestart {
            get {
                return ResourceManager.GetString("ClipExchangeButtonRestart", resourceCulture);
            }
        }
        
        public static string ClipExchangeConfirmClipToReplace {
            get {
                return ResourceManager.GetString("ClipExchangeConfirmClipToReplace", resourceCulture);
            }
        }
        
        public static string ClipExchangeConfirmDescription {
            get {
                return ResourceManager.GetString("ClipExchangeConfirmDescription", resourceCulture);
            }
        }
        
        public static string ClipExchangeConfirmNewClip {
            get {
                return ResourceManager.GetString("ClipExchangeConfirmNewClip", resourceCulture);
            }
        }
        
        public static string ClipExchangeConfirmResultDone {
            get {
                return ResourceManager.GetString("ClipExchangeConfirmResultDone", resourceCulture);
            }
        }
        
        public static string ClipExchangeConfirmResultError {
            get {
                return ResourceManager.GetString("ClipExchangeConfirmResultError", resourceCulture);
            }
        }
        
        public static string ClipExchangeModeSelectionDescription {
            get {
                return ResourceManager.GetString("ClipExchangeModeSelectionDescription", resourceCulture);
            }
        }
        
        public static string ClipExchangeModeSelectionDescriptionManualInput {
            get {
                return ResourceManager.GetString("ClipExchangeModeSelectionDescriptionManualInput", resourceCulture);
            }
        }
        
        public static string ClipExchangeModeSelectionDescriptionMasterDataSelection {
            get {
                return ResourceManager.GetString("ClipExchangeModeSelectionDescriptionMasterDataSelection", resourceCulture);
            }
        }
        
        public static string ClipExchangeModeSelectionDescriptionPressSelection {
            get {
                return ResourceManager.GetString("ClipExchangeModeSelectionDescriptionPressSelection", resourceCulture);
            }
        }
        
        public static string ClipExchangeModeSelectionDescriptionScanSelection {
            get {
                return ResourceManager.GetString("ClipExchangeModeSelectionDescriptionScanSelection", resourceCulture);
            }
        }
        
        public static string ClipExchangeModeSelectionMessageNewClip {
            get {
                return ResourceManager.GetString("ClipExchangeModeSelectionMessageNewClip", resourceCulture);
            }
        }
        
        public static string ClipExchangeModeSelectionMessageOldClip {
            get {
                return ResourceManager.GetString("ClipExchangeModeSelectionMessageOldClip", resourceCulture);
            }
        }
        
        public static string ClipExchangeScanSelectionErrorTitle {
            get {
                return ResourceManager.GetString("ClipExchangeScanSelectionErrorTitle", resourceCulture);
            }
        }
        
        public static string ClipExchangeScanSelectionScannerDisabledErrorMessage {
            get {
                return ResourceManager.GetString("ClipExchangeScanSelectionScannerDisabledErrorMessage", resourceCulture);
            }
        }
        
        public static string ClipExchangeScanSelectionScannerNotStartedMessage {
            get {
                return ResourceManager.GetString("ClipExchangeScanSelectionScannerNotStartedMessage", resourceCulture);
            }
        }
        
        public static string ClipExchangeSelectionMessageNewClip {
            get {
                return ResourceManager.GetString("ClipExchangeSelectionMessageNewClip", resourceCulture);
            }
        }
        
        public static string ClipExchangeSelectionMessageOldClip {
            get {
                return ResourceManager.GetString("ClipExchangeSelectionMessageOldClip", resourceCulture);
            }
        }
        
        public static string ClipExchangeSelectionMessageSelectionManual {
            get {
                return ResourceManager.GetString("ClipExchangeSelectionMessageSelectionManual", resourceCulture);
            }
        }
        
        public static string ClipExchangeSelectionMessageSelectionMasterData {
            get {
                return ResourceManager.GetString("ClipExchangeSelectionMessageSelectionMasterData", resourceCulture);
            }
        }
        
        public static string ClipExchangeSelectionMessageSelectionPress {
            get {
                return ResourceManager.GetString("ClipExchangeSelectionMessageSelectionPress", resourceCulture);
            }
        }
        
        public static string ClipExchangeSelectionMessageSelectionScan {
            get {
                return ResourceManager.GetString("ClipExchangeSelectionMessageSelectionScan", resourceCulture);
            }
        }
        
        public static string ClipPositioningOpenFileDialogFilterText {
            get {
                return ResourceManager.GetString("ClipPositioningOpenFileDialogFilterText", resourceCulture);
            }
        }
        
        public static string ClipSelectionErrorAddressEmpty {
            get {
                return ResourceManager.GetString("ClipSelectionErrorAddressEmpty", resourceCulture);
            }
        }
        
        public static string ClipSelectionErrorAddressFormat {
            get {
                return ResourceManager.GetString("ClipSelectionErrorAddressFormat", resourceCulture);
            }
        }
        
        public static string ClipSelectionErrorAddressInUse {
            get {
                return ResourceManager.GetString("ClipSelectionErrorAddressInUse", resourceCulture);
            }
        }
        
        public static string ClipSelectionErrorAddressMasterData {
            get {
                return ResourceManager.GetString("ClipSelectionErrorAddressMasterData", resourceCulture);
            }
        }
        
        public static string ClipSelectionManualAddress {
            get {
                return ResourceManager.GetString("ClipSelectionManualAddress", resourceCulture);
            }
        }
        
        public static string ClipSelectionPressHeaderAddress {
            get {
                return ResourceManager.GetString("ClipSelectionPressHeaderAddress", resourceCulture);
            }
        }
        
        public static string ClipSelectionPressHeaderMessage {
            get {
                return ResourceManager.GetString("ClipSelectionPressHeaderMessage", resourceCulture);
            }
        }
        
        public static string ClipViewAddress {
            get {
                return ResourceManager.GetString("ClipViewAddress", resourceCulture);
            }
        }
        
        public static string ClipViewBoard {
            get {
                return ResourceManager.GetString("ClipViewBoard", resourceCulture);
            }
        }
        
        public static string ClipViewKSKType {
            get {
                return ResourceManager.GetString("ClipViewKSKType", resourceCulture);
            }
        }
        
        public static string ClipViewLED {
            get {
                return ResourceManager.GetString("ClipViewLED", resourceCulture);
            }
        }
        
        public static string ClipViewX {
            get {
                return ResourceManager.GetString("ClipViewX", resourceCulture);
            }
        }
        
        public static string ClipViewY {
            get {
                return ResourceManager.GetString("ClipViewY", resourceCulture);
            }
        }
        
        public static string ClosingWarningButtonCancel {
            get {
                return ResourceManager.GetString("ClosingWarningButtonCancel", resourceCulture);
            }
        }
        
        public static string ClosingWarningButtonOk {
            get {
                return ResourceManager.GetString("ClosingWarningButtonOk", resourceCulture);
            }
        }
        
        public static string ClosingWarningMessage {
            get {
                return ResourceManager.GetString("ClosingWarningMessage", resourceCulture);
            }
        }
        
        public static string ClosingWarningTitle {
            get {
                return ResourceManager.GetString("ClosingWarningTitle", resourceCulture);
            }
        }
        
        public static string CommunicationExceptionTitle {
            get {
                return ResourceManager.GetString("CommunicationExceptionTitle", resourceCulture);
            }
        }
        
        public static string CountViewHeader {
            get {
                return ResourceManager.GetString("CountViewHeader", resourceCulture);
            }
        }
        
        public static string DataGridViewBoardActionsHeader {
            get {
                return ResourceManager.GetString("DataGridViewBoardActionsHeader", resourceCulture);
            }
        }
        
        public static string DataGridViewBoardsDelete {
            get {
                return ResourceManager.GetString("DataGridViewBoardsDelete", resourceCulture);
            }
        }
        
        public static string DataGridViewBoardsDeleteToolTip {
            get {
                return ResourceManager.GetString("DataGridViewBoardsDeleteToolTip", resourceCulture);
            }
        }
        
        public static string DataGridViewBoardsDescriptionHeader {
            get {
                return ResourceManager.GetString("DataGridViewBoardsDescriptionHeader", resourceCulture);
            }
        }
        
        public static string DataGridViewBoardsHeader {
            get {
                return ResourceManager.GetString("DataGridViewBoardsHeader", resourceCulture);
            }
        }
        
        public static string DataGridViewBoardsHeightHeader {
            get {
                return ResourceManager.GetString("DataGridViewBoardsHeightHeader", resourceCulture);
            }
        }
        
        public static string DataGridViewBoardsInitialize {
            get {
                return ResourceManager.GetString("DataGridViewBoardsInitialize", resourceCulture);
            }
        }
        
        public static string DataGridViewBoardsInitializeToolTip {
            get {
                return ResourceManager.GetString("DataGridViewBoardsInitializeToolTip", resourceCulture);
            }
        }
        
        public static string DataGridViewBoardsStatusHeader {
            get {
                return ResourceManager.GetString("DataGridViewBoardsStatusHeader", resourceCulture);
            }
        }
        
        public static string DataGridViewBoardsTitleHeader {
            get {
                return ResourceManager.GetString("DataGridViewBoardsTitleHeader", resourceCulture);
            }
        }
        
        public static string DataGridViewBoardsWidthHeader {
            get {
                return ResourceManager.GetString("DataGridViewBoardsWidthHeader", resourceCulture);
            }
        }
        
        public static string DataGridViewClipsAddressHeader {
            get {
                return ResourceManager.GetString("DataGridViewClipsAddressHeader", resourceCulture);
            }
        }
        
        public static string DataGridViewClipsBoardHeader {
            get {
                return ResourceManager.GetString("DataGridViewClipsBoardHeader", resourceCulture);
            }
        }
        
        public static string DataGridViewClipsDescriptionHeader {
            get {
                return ResourceManager.GetString("DataGridViewClipsDescriptionHeader", resourceCulture);
            }
        }
        
        public static string DataGridViewClipsDetailsBoard {
            get {
                return ResourceManager.GetString("DataGridViewClipsDetailsBoard", resourceCulture);
            }
        }
        
        public static string DataGridViewClipsDetailsDescription {
            get {
                return ResourceManager.GetString("DataGridViewClipsDetailsDescription", resourceCulture);
            }
        }
        
        public static string DataGridViewClipsDetailsHeader {
            get {
                return ResourceManager.GetString("DataGridViewClipsDetailsHeader", resourceCulture);
            }
        }
    }
}
