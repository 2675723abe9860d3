namespace DORLELIO.Cliptest.MasterData.GUI.
Properties {
    
    
    public partial class Resources {
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Clip-[Nummer]-Höhe ähnelt.
        /// </summary>
        public static string DataGridViewClipsDetailsHeight {
            get {
                return ResourceManager.GetString("DataGridViewClipsDetailsHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Clip-[Nummer]-Status ähnelt.
        /// </summary>
        public static string DataGridViewClipsDetailsStatus {
            get {
                return ResourceManager.GetString("DataGridViewClipsDetailsStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Clip-[Nummer]-Details ähnelt.
        /// </summary>
        public static string DataGridViewClipsDetailsTitle {
            get {
                return ResourceManager.GetString("DataGridViewClipsDetailsTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Clip-[Nummer]-Breite ähnelt.
        /// </summary>
        public static string DataGridViewClipsDetailsWidth {
            get {
                return ResourceManager.GetString("DataGridViewClipsDetailsWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Forciert ähnelt.
        /// </summary>
        public static string DataGridViewClipsForceTestHeader {
            get {
                return ResourceManager.GetString("DataGridViewClipsForceTestHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Gruppierung ähnelt.
        /// </summary>
        public static string DataGridViewClipsGroupHeader {
            get {
                return ResourceManager.GetString("DataGridViewClipsGroupHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die #ähnelt.
        /// </summary>
        public static string DataGridViewClipsHeader {
            get {
                return ResourceManager.GetString("DataGridViewClipsHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Referenzrouting? ähnelt.
        /// </summary>
        public static string DataGridViewClipsIsReferenceClipHeader {
            get {
                return ResourceManager.GetString("DataGridViewClipsIsReferenceClipHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die KSK-Typ ähnelt.
        /// </summary>
        public static string DataGridViewClipsKSKTypeHeader {
            get {
                return ResourceManager.GetString("DataGridViewClipsKSKTypeHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die LED ähnelt.
        /// </summary>
        public static string DataGridViewClipsLEDHeader {
            get {
                return ResourceManager.GetString("DataGridViewClipsLEDHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Name ähnelt.
        /// </summary>
        public static string DataGridViewClipsNameHeader {
            get {
                return ResourceManager.GetString("DataGridViewClipsNameHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Status ähnelt.
        /// </summary>
        public static string DataGridViewClipsStateHeader {
            get {
                return ResourceManager.GetString("DataGridViewClipsStateHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zu testenden Leitersatz ähnelt.
        /// </summary>
        public static string DataGridViewClipsToTestBoardHeader {
            get {
                return ResourceManager.GetString("DataGridViewClipsToTestBoardHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zu testenden Routing ähnelt.
        /// </summary>
        public static string DataGridViewClipsToTestClipHeader {
            get {
                return ResourceManager.GetString("DataGridViewClipsToTestClipHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zu testenden Kommentar ähnelt.
        /// </summary>
        public static string DataGridViewClipsToTestCommentHeader {
            get {
                return ResourceManager.GetString("DataGridViewClipsToTestCommentHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Test? ähnelt.
        /// </summary>
        public static string DataGridViewClipsToTestHeader {
            get {
                return ResourceManager.GetString("DataGridViewClipsToTestHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zu testenden Variante ähnelt.
        /// </summary>
        public static string DataGridViewClipsToTestVariantHeader {
            get {
                return ResourceManager.GetString("DataGridViewClipsToTestVariantHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zu testenden Arbeitsplätze ähnelt.
        /// </summary>
        public static string DataGridViewClipsToTestWorkplacesHeader {
            get {
                return ResourceManager.GetString("DataGridViewClipsToTestWorkplacesHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die X ähnelt.
        /// </summary>
        public static string DataGridViewClipsXHeader {
            get {
                return ResourceManager.GetString("DataGridViewClipsXHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Y ähnelt.
        /// </summary>
        public static string DataGridViewClipsYHeader {
            get {
                return ResourceManager.GetString("DataGridViewClipsYHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Typ-[Nummer]-Kommentar ähnelt.
        /// </summary>
        public static string DataGridViewKSKDetailsComment {
            get {
                return ResourceManager.GetString("DataGridViewKSKDetailsComment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Typ-[Nummer]-Details ähnelt.
        /// </summary>
        public static string DataGridViewKSKDetailsName {
            get {
                return ResourceManager.GetString("DataGridViewKSKDetailsName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Detailansicht? ähnelt.
        /// </summary>
        public static string DataGridViewKSKTitleHeader {
            get {
                return ResourceManager.GetString("DataGridViewKSKTitleHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die KSK/Clip-Typen ähnelt.
        /// </summary>
        public static string DataGridViewKSKTypesHeader {
            get {
                return ResourceManager.GetString("DataGridViewKSKTypesHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Module-[Nummer]-Parameter ähnelt.
        /// </summary>
        public static string DataGridViewModulesDetailsParameters {
            get {
                return ResourceManager.GetString("DataGridViewModulesDetailsParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Module? ähnelt.
        /// </summary>
        public static string DataGridViewModulesHeader {
            get {
                return ResourceManager.GetString("DataGridViewModulesHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die LED ähnelt.
        /// </summary>
        public static string DataGridViewModulesLedHeader {
            get {
                return ResourceManager.GetString("DataGridViewModulesLedHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Filtereinstellungen? ähnelt.
        /// </summary>
        public static string DataGridViewModulesTitleHeader {
            get {
                return ResourceManager.GetString("DataGridViewModulesTitleHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Variante-[Nummer]-Kommentar ähnelt.
        /// </summary>
        public static string DataGridViewVariantsCommentHeader {
            get {
                return ResourceManager.GetString("DataGridViewVariantsCommentHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Variante-[Nummer]-Parameter ähnelt.
        /// </summary>
        public static string DataGridViewVariantsDetailsParameters {
            get {
                return ResourceManager.GetString("DataGridViewVariantsDetailsParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Varianten? ähnelt.
        /// </summary>
        public static string DataGridViewVariantsHeader {
            get {
                return ResourceManager.GetString("DataGridViewVariantsHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die KSK-Typ ähnelt.
        /// </summary>
        public static string DataGridViewVariantsKSKTypeHeader {
            get {
                return ResourceManager.GetString("DataGridViewVariantsKSKTypeHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Filtereinstellungen? ähnelt.
        /// </summary>
        public static string DataGridViewVariantsTitleHeader {
            get {
                return ResourceManager.GetString("DataGridViewVariantsTitleHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Importierte Daten ähnelt.
        /// </summary>
        public static string DataOverviewImportedDataHeader {
            get {
                return ResourceManager.GetString("DataOverviewImportedDataHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Stammdaten ähnelt.
        /// </summary>
        public static string DataOverviewMasterDataHeader {
            get {
                return ResourceManager.GetString("DataOverviewMasterDataHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Leitersatz Löschen ähnelt.
        /// </summary>
        public static string DeleteBoardProgressMessage {
            get {
                return ResourceManager.GetString("DeleteBoardProgressMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Laden ähnelt.
        /// </summary>
        public static string DeleteBoardProgressTitle {
            get {
                return ResourceManager.GetString("DeleteBoardProgressTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Leitersätze wurden gelöscht ähnelt.
        /// </summary>
        public static string DeleteBoardResultMessage {
            get {
                return ResourceManager.GetString("DeleteBoardResultMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ergebnis ähnelt.
        /// </summary>
        public static string DeleteBoardResultTitle {
            get {
                return ResourceManager.GetString("DeleteBoardResultTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Stammdaten Löschen ähnelt.
        /// </summary>
        public static string DeleteMasterDataProgressButtonText {
            get {
                return ResourceManager.GetString("DeleteMasterDataProgressButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Neue Stammdaten für Mould werden gelöscht ähnelt.
        /// </summary>
        public static string DeleteMasterDataProgressMessage {
            get {
                return ResourceManager.GetString("DeleteMasterDataProgressMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Stammdaten Löschen ähnelt.
        /// </summary>
        public static string DeleteMasterDataProgressTitle {
            get {
                return ResourceManager.GetString("DeleteMasterDataProgressTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte geben Sie ein Passwort an ähnelt.
        /// </summary>
        public static string DialogAddNewOperatorErrorPasswordEmpty {
            get {
                return ResourceManager.GetString("DialogAddNewOperatorErrorPasswordEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die Passwörter stimmen nicht überein ähnelt.
        /// </summary>
        public static string DialogAddNewOperatorErrorPasswordNotIdentical {
            get {
                return ResourceManager.GetString("DialogAddNewOperatorErrorPasswordNotIdentical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte geben Sie einen Benutzernamen an ähnelt.
        /// </summary>
        public static string DialogAddNewOperatorErrorUsernameEmpty {
            get {
                return ResourceManager.GetString("DialogAddNewOperatorErrorUsernameEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Benutzername ist bereits vorhanden ähnelt.
        /// </summary>
        public static string DialogAddNewOperatorErrorUsernameExists {
            get {
                return ResourceManager.GetString("DialogAddNewOperatorErrorUsernameExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Passwort? ähnelt.
        /// </summary>
        public static string DialogAddNewOperatorPassword {
            get {
                return ResourceManager.GetString("DialogAddNewOperatorPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Passwort bestätigen? ähnelt.
        /// </summary>
        public static string DialogAddNewOperatorPasswordConfirmation {
            get {
                return ResourceManager.GetString("DialogAddNewOperatorPasswordConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Passwortaktualisierung ähnelt.
        /// </summary>
        public static string DialogChangePasswordConfirmation {
            get {
                return ResourceManager.GetString("DialogChangePasswordConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Altes Passwort darf nicht leer sein! ähnelt.
        /// </summary>
        public static string DialogChangePasswordErrorPasswordEmpty {
            get {
                return ResourceManager.GetString("DialogChangePasswordErrorPasswordEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die neuen Passwörter stimmen nicht überein ähnelt.
        /// </summary>
        public static string DialogChangePasswordErrorPasswordNotIdentical {
            get {
                return ResourceManager.GetString("DialogChangePasswordErrorPasswordNotIdentical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Passwort wurde erfolgreich geändert ähnelt.
        /// </summary>
        public static string DialogChangePasswordMessage {
            get {
                return ResourceManager.GetString("DialogChangePasswordMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Altes Passwort? ähnelt.
        /// </summary>
        public static string DialogChangePasswordPassword {
            get {
                return ResourceManager.GetString("DialogChangePasswordPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Passwort ändern ähnelt.
        /// </summary>
        public static string DialogChangePasswordTitle {
            get {
                return ResourceManager.GetString("DialogChangePasswordTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Überprüfen Sie Ihre Anmeldedaten ähnelt.
        /// </summary>
        public static string DialogLoginErrorMessage {
            get {
                return ResourceManager.GetString("DialogLoginErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Anmeldefehler ähnelt.
        /// </summary>
        public static string DialogLoginErrorTitle {
            get {
                return ResourceManager.GetString("DialogLoginErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte melden Sie sich an ähnelt.
        /// </summary>
        public static string DialogLoginMessage {
            get {
                return ResourceManager.GetString("DialogLoginMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Anmeldung ähnelt.
        /// </summary>
        public static string DialogLoginTitle {
            get {
                return ResourceManager.GetString("DialogLoginTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Information ähnelt.
        /// </summary>
        public static string DialogsInformationTitle {
            get {
                return ResourceManager.GetString("DialogsInformationTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datenbankverbindung wird hergestellt &amp;lt;/p&amp;gt; ähnelt.
        /// </summary>
        public static string DialogsInitializingMessage {
            get {
                return ResourceManager.GetString("DialogsInitializingMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Initialisierung ähnelt.
        /// </summary>
        public static string DialogsInitializingTitle {
            get {
                return ResourceManager.GetString("DialogsInitializingTitle", resourceCulture);
            }
        }
    }
}
