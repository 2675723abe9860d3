/*
 * Supplies the view client's on-screen texts through one LocalizeManager object that is created on
 * the first read of the static Instance property. Each text property passes its own get accessor,
 * taken from MethodBase.GetCurrentMethod, to the inherited GetTranslationKey method, and then
 * passes that key to the inherited GetText method. The DefaultTranslation attribute on the same
 * property holds the English default and the section name. This class caches no text, so every
 * read of a property repeats both inherited calls and returns whatever GetText gives at that
 * moment. Views need no setup call first: reading Instance is enough to reach any text.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Library.WPF.Localization;
using DORLELIO.Library.WPF.Localization.Attributes;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace DORLELIO.Cliptest.ViewClient.GUI.Localization;

/// <summary>
/// Holds one read-only string property per on-screen text. The first DefaultTranslation argument is
/// the English text used when no translation overrides it. The second argument is the section the
/// entry is filed under, and it does not always match the surrounding region title. Region titles
/// only group code in the editor and have no effect at runtime.
/// </summary>
public partial class LocalizeManager : LocalizationManager
{
    #region Singleton

    /// <summary>
    /// This field stays null until Instance is first read, and nothing in this class sets it back
    /// to null.
    /// </summary>
    private static LocalizeManager _instance;

    /// <summary>
    /// The instance is created on the first read of this property, and every later read returns
    /// that same object. Views that bind here all see one set of texts.
    /// </summary>
    public static LocalizeManager Instance
    {
        // NoInlining keeps this getter from being inlined into its callers. The null-coalescing
        // expression tests the field and assigns it as two separate steps, so only a read that
        // finds the field null constructs an object; later reads take the stored reference.
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _instance ?? (_instance = new());
    }

    #endregion

    #region Public Accessors

    #region AboutDialog

    /// <summary>
    /// This default is one fixed string with no {0} placeholder. Any part of it that has to change,
    /// such as the year, is edited here and in each translation, because the code passes no
    /// argument into it.
    /// </summary>
    [DefaultTranslation("Copyright © 2023 Example Automation GmbH (www.vendor.example)", "AboutDialog")]
    public string Text_About_Copyright => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// Like every text property below, this getter calls MethodBase.GetCurrentMethod in its own
    /// body, so the method passed on is this property's get accessor. If the call moved into a
    /// shared helper, every property would pass that helper instead and all of them would hand the
    /// same argument to GetTranslationKey.
    /// </summary>
    [DefaultTranslation("Copy support information to clipboard", "AboutDialog")]
    public string Text_About_CopySupportInformationToClipboard => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The demo and full-version labels are two separate keys. One edition's wording can be changed
    /// or translated without touching the other.
    /// </summary>
    [DefaultTranslation("Demo Version", "AboutDialog")]
    public string Text_About_Demo => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This About-dialog "Description" key is separate from the list and overview column headers
    /// that share the same default.
    /// </summary>
    [DefaultTranslation("Description", "AboutDialog")]
    public string Text_About_Description => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the counterpart of the demo label above. Both keys are filed under the AboutDialog
    /// section.
    /// </summary>
    [DefaultTranslation("Full Version", "AboutDialog")]
    public string Text_About_FullVersion => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the header over the licence rows that follow. It is a separate key from the row
    /// labels and the two outcome texts.
    /// </summary>
    [DefaultTranslation("License Information", "AboutDialog")]
    public string Text_About_LicenseInformation => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This default and "Not Licensed" further down are two separate keys, so the positive and the
    /// negative wording are translated independently of each other.
    /// </summary>
    [DefaultTranslation("Available", "AboutDialog")]
    public string Text_About_LicenseInformationAvailable => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// Each extension row below has its own label key. Adding another extension row means adding
    /// another property with its own DefaultTranslation attribute in this section.
    /// </summary>
    [DefaultTranslation("MasterDataManager Extensions", "AboutDialog")]
    public string Text_About_LicenseInformationMasterDataExtensionIsLicensed => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is one more extension label in the licence list, with the same getter pattern and
    /// section as its neighbours.
    /// </summary>
    [DefaultTranslation("Eventing Extensions", "AboutDialog")]
    public string Text_About_LicenseInformationEventingExtensionIsLicensed => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This default says "Extension" in the singular, while the two labels above use "Extensions".
    /// Each one is shown as stored.
    /// </summary>
    [DefaultTranslation("Dashboards Extension", "AboutDialog")]
    public string Text_About_LicenseInformationDashboardsIsLicensed => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the negative counterpart of "Available" above. A translation supplies both, since
    /// they are separate keys.
    /// </summary>
    [DefaultTranslation("Not Licensed", "AboutDialog")]
    public string Text_About_LicenseInformationNotAvailable => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// "Version" appears as the default both here and on Text_About_Version below. The keys differ,
    /// so the licence row and the general version label can be translated differently.
    /// </summary>
    [DefaultTranslation("Version", "AboutDialog")]
    public string Text_About_LicenseInformationProductVersion => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The Reporting label has no "Extension" suffix in its default, unlike the extension labels
    /// above it.
    /// </summary>
    [DefaultTranslation("Reporting", "AboutDialog")]
    public string Text_About_LicenseInformationReportingIsLicensed => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This count label and the current-count label below are separate keys. A translation keeps
    /// the licensed total and the number in use apart.
    /// </summary>
    [DefaultTranslation("View Client Count", "AboutDialog")]
    public string Text_About_LicenseInformationViewClientCount => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This default writes "ViewClients" as one word, while the label above writes "View Client" as
    /// two. Both are shown as stored.
    /// </summary>
    [DefaultTranslation("Currently used ViewClients", "AboutDialog")]
    public string Text_About_LicenseInformationViewClientCurrentCount => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// "Product Information" is also the default of Text_About_ProductInformation below. The two
    /// keys are independent, so a translation may word the product-name label and that header
    /// differently.
    /// </summary>
    [DefaultTranslation("Product Information", "AboutDialog")]
    public string Text_About_ProductName => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    [DefaultTranslation("DORLELIO are registered trademarks of Example Automation GmbH (EA GmbH)", "AboutDialog")]
    public string Text_About_Trademarks => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This shares its default with the licence-version label above and is a separate key.
    /// </summary>
    [DefaultTranslation("Version", "AboutDialog")]
    public string Text_About_Version => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This shares its default with Text_About_ProductName above and is a separate key.
    /// </summary>
    [DefaultTranslation("Product Information", "AboutDialog")]
    public string Text_About_ProductInformation => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// Each dialog has its own affirmative and negative button keys even where the defaults match.
    /// A translation can then fit a button to its dialog without affecting the others.
    /// </summary>
    [DefaultTranslation("OK", "AboutDialog")]
    public string Text_About_ButtonAffirmative => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #region AddOperatorDialog

    /// <summary>
    /// The Validation_ entries are messages for failed input checks. They hold separate keys from
    /// the Text_ labels of the same dialog, even where the wording overlaps.
    /// </summary>
    [DefaultTranslation("The password can't be empty.", "AddOperatorDialog")]
    public string Validation_AddOperator_PasswordEmpty => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This message and the empty-password message above are two keys. Each failed check can show
    /// its own text.
    /// </summary>
    [DefaultTranslation("The passwords are not identical.", "AddOperatorDialog")]
    public string Validation_AddOperator_PasswordNotIdentical => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The same wording reappears under its own key in the login and user-interaction dialogs.
    /// </summary>
    [DefaultTranslation("The username can't be empty.", "AddOperatorDialog")]
    public string Validation_AddOperator_UsernameEmpty => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This covers a name that is already taken, a separate case from an empty name and a separate
    /// key.
    /// </summary>
    [DefaultTranslation("The username already exists.", "AddOperatorDialog")]
    public string Validation_AddOperator_UsernameExists => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This instruction text is a separate key from the dialog title further down.
    /// </summary>
    [DefaultTranslation("Please insert the login data and select the user group.", "AddOperatorDialog")]
    public string Text_AddOperator_Instruction => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the label of the group selector named in the instruction above. It is its own key in
    /// the AddOperatorDialog section.
    /// </summary>
    [DefaultTranslation("Operator Group", "AddOperatorDialog")]
    public string Text_AddOperator_OperatorGroup => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The default capitalises each word, and it is shown exactly as stored unless a translation
    /// replaces it.
    /// </summary>
    [DefaultTranslation("Can Login By Scan", "AddOperatorDialog")]
    public string Text_AddOperator_OperatorLoginByScan => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The password and confirmation labels below have twins in the change-password dialog, each
    /// filed under its own key.
    /// </summary>
    [DefaultTranslation("Password", "AddOperatorDialog")]
    public string Text_AddOperator_Password => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This confirmation label pairs with the not-identical validation message above. The two are
    /// separate keys.
    /// </summary>
    [DefaultTranslation("Password Confirmation", "AddOperatorDialog")]
    public string Text_AddOperator_PasswordConfirmation => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This dialog title is independent of the settings page's own "Add new operator" title, which
    /// has different capitalisation in its default.
    /// </summary>
    [DefaultTranslation("Add new Operator", "AddOperatorDialog")]
    public string Text_AddOperator_Title => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This username label is one of several with the same default. The login and user-interaction
    /// dialogs each have their own key for it.
    /// </summary>
    [DefaultTranslation("Username", "AddOperatorDialog")]
    public string Text_AddOperator_Username => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The affirmative and negative buttons of this dialog are two keys filed under
    /// AddOperatorDialog.
    /// </summary>
    [DefaultTranslation("OK", "AddOperatorDialog")]
    public string Text_AddOperator_ButtonAffirmative => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This "Cancel" default is shared with several other dialogs, but each key is translated
    /// separately.
    /// </summary>
    [DefaultTranslation("Cancel", "AddOperatorDialog")]
    public string Text_AddOperator_ButtonNegative => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #region ChangePasswordDialog

    /// <summary>
    /// These repeat the add-operator validation texts under their own keys. Each dialog's messages
    /// can then be translated independently.
    /// </summary>
    [DefaultTranslation("The password can't be empty.", "ChangePasswordDialog")]
    public string Validation_ChangePassword_PasswordEmpty => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the change-password twin of the add-operator mismatch message, under a
    /// ChangePasswordDialog key.
    /// </summary>
    [DefaultTranslation("The passwords are not identical.", "ChangePasswordDialog")]
    public string Validation_ChangePassword_PasswordNotIdentical => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This label repeats the add-operator default under a ChangePassword key, so the two dialogs
    /// can be worded differently.
    /// </summary>
    [DefaultTranslation("Password", "ChangePasswordDialog")]
    public string Text_ChangePassword_Password => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This confirmation label belongs to the ChangePasswordDialog section, like the label above
    /// it.
    /// </summary>
    [DefaultTranslation("Password Confirmation", "ChangePasswordDialog")]
    public string Text_ChangePassword_PasswordConfirmation => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    [DefaultTranslation("OK", "AddOperatorDialog")]
    public string Text_ChangePassword_ButtonAffirmative => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    [DefaultTranslation("Cancel", "AddOperatorDialog")]
    public string Text_ChangePassword_ButtonNegative => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #region ConfirmPrintingDialog

    /// <summary>
    /// This default matches the user-interaction dialog's title, but the two keys are separate, so
    /// changing one leaves the other unchanged.
    /// </summary>
    [DefaultTranslation("Quality Related Events", "ConfirmPrintingDialog")]
    public string Text_ConfirmPrinting_Title => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This instruction asks the operator to scan a label. It is a fixed text with no placeholder
    /// for the label's content.
    /// </summary>
    [DefaultTranslation("Please scan the label to confirm", "ConfirmPrintingDialog")]
    public string Text_ConfirmPrinting_Instruction => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This dialog names its affirmative button "Print" rather than "OK", under its own ButtonPrint
    /// key.
    /// </summary>
    [DefaultTranslation("Print", "ConfirmPrintingDialog")]
    public string Text_ConfirmPrinting_ButtonPrint => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The negative button here is named ButtonCancel rather than ButtonNegative, which other
    /// dialogs use. Code that builds keys by name has to follow each property's own name.
    /// </summary>
    [DefaultTranslation("Cancel", "ConfirmPrintingDialog")]
    public string Text_ConfirmPrinting_ButtonCancel => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #region ConfirmCrcDialog

    /// <summary>
    /// This title and the instruction below are separate keys in the ConfirmCrcDialog section.
    /// </summary>
    [DefaultTranslation("CRC Check", "ConfirmCrcDialog")]
    public string Text_ConfirmCrc_Title => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The instruction default writes "crc" in lower case, while the title above writes "CRC". Each
    /// is shown as stored.
    /// </summary>
    [DefaultTranslation("Please enter the crc code", "ConfirmCrcDialog")]
    public string Text_ConfirmCrc_Instruction => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This default is written "Ok", while several other dialogs use "OK". Each key is translated
    /// on its own, so making the casing uniform means editing every affected default.
    /// </summary>
    [DefaultTranslation("Ok", "ConfirmCrcDialog")]
    public string Text_ConfirmCrc_ButtonAffirmative => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// Like the printing dialog, this dialog names its negative button ButtonCancel instead of
    /// ButtonNegative.
    /// </summary>
    [DefaultTranslation("Cancel", "ConfirmCrcDialog")]
    public string Text_ConfirmCrc_ButtonCancel => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #region DebugMode

    /// <summary>
    /// The DebugMode entries label the simulation controls. The menu names that view "Simulation"
    /// through its own key further down.
    /// </summary>
    [DefaultTranslation("Simulate ClipStatus", "DebugMode")]
    public string Text_DebugMode_ClipStatusSimulate => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// Watermark texts include their trailing "...", so a translation supplies its own ellipsis if
    /// it wants one.
    /// </summary>
    [DefaultTranslation("Enter a clip address ...", "DebugMode")]
    public string Text_DebugMode_ClipStatusWatermark => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This label is for simulating a scan. It is a separate key from the clip-status simulation
    /// label above.
    /// </summary>
    [DefaultTranslation("Simulate Scan", "DebugMode")]
    public string Text_DebugMode_ScanMessageSimulate => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This watermark pairs with the scan simulation label above and keeps the same trailing
    /// ellipsis style.
    /// </summary>
    [DefaultTranslation("Enter a scanner message ...", "DebugMode")]
    public string Text_DebugMode_ScanMessageWatermark => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #region LoginDialog

    /// <summary>
    /// This entry has its own key apart from the identical username message in the other dialogs.
    /// </summary>
    [DefaultTranslation("The username can't be empty.", "LoginDialog")]
    public string Validation_Login_UsernameEmpty => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The login dialog has its own password and username keys, apart from the identically worded
    /// labels in other dialogs.
    /// </summary>
    [DefaultTranslation("Password", "LoginDialog")]
    public string Text_Login_Password => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This username label is filed under LoginDialog, separate from the add-operator and
    /// user-interaction labels.
    /// </summary>
    [DefaultTranslation("Username", "LoginDialog")]
    public string Text_Login_Username => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This general instruction stays the same for every login title variant listed below.
    /// </summary>
    [DefaultTranslation("Please enter the credentials to proceed.", "LoginDialog")]
    public string Text_Login_Instruction => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the general title. The action-specific titles below are separate keys with longer
    /// defaults.
    /// </summary>
    [DefaultTranslation("Enter credentials", "LoginDialog")]
    public string Text_Login_Title => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// There is one login title per action that asks for credentials. Each action's prompt can be
    /// worded and translated separately from the general title.
    /// </summary>
    [DefaultTranslation("Enter credentials to abort test", "LoginDialog")]
    public string Text_Login_TitleAbortTest => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This title is the prompt for closing the application. Its key name says ApplicationExit
    /// while the default says "close".
    /// </summary>
    [DefaultTranslation("Enter credentials to close", "LoginDialog")]
    public string Text_Login_TitleApplicationExit => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This title mentions the simulation view, matching the menu's "Simulation" label even though
    /// its key is named DebugMode.
    /// </summary>
    [DefaultTranslation("Enter credentials to switch to simulation view", "LoginDialog")]
    public string Text_Login_TitleDebugMode => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the plain login prompt among the action titles. It is separate from the general
    /// title above.
    /// </summary>
    [DefaultTranslation("Enter credentials to log in", "LoginDialog")]
    public string Text_Login_TitleOperatorLogin => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This title is the settings-view counterpart of the simulation prompt above.
    /// </summary>
    [DefaultTranslation("Enter credentials to switch to settings view", "LoginDialog")]
    public string Text_Login_TitleSettings => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This pair forms the title and body of the failed-login message, and they are translated as
    /// two separate entries.
    /// </summary>
    [DefaultTranslation("Username or Password incorrect", "LoginDialog")]
    public string Text_Login_TitleLoginFailed => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This message is the body text that pairs with the failed-login title above.
    /// </summary>
    [DefaultTranslation("The entered credentials are incorrect.", "LoginDialog")]
    public string Text_Login_MessageLoginFailed => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This pair forms the body and title of the access-denied message, which is a different case
    /// from wrong credentials.
    /// </summary>
    [DefaultTranslation("The current user has not the required access privileges to proceed.", "LoginDialog")]
    public string Text_Login_MessageAccessDenied => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This title pairs with the access-denied message above and is a separate key from the
    /// failed-login title.
    /// </summary>
    [DefaultTranslation("Access denied", "LoginDialog")]
    public string Text_Login_TitleAccessDenied => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The login dialog's buttons use the standard "OK" and "Cancel" defaults under their own
    /// LoginDialog keys.
    /// </summary>
    [DefaultTranslation("OK", "LoginDialog")]
    public string Text_Login_ButtonAffirmative => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This "Cancel" key belongs only to the login dialog.
    /// </summary>
    [DefaultTranslation("Cancel", "LoginDialog")]
    public string Text_Login_ButtonNegative => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #region Menu

    /// <summary>
    /// This menu entry shares its default with the user-interaction dialog's negative button, but
    /// the keys are separate.
    /// </summary>
    [DefaultTranslation("Abort Test", "Menu")]
    public string Text_Menu_AbortTest => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The menu entries form their own Menu section, apart from the dialogs they open.
    /// </summary>
    [DefaultTranslation("About", "Menu")]
    public string Text_Menu_About => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The key is named DebugMode while the default shown to users is "Simulation".
    /// </summary>
    [DefaultTranslation("Simulation", "Menu")]
    public string Text_Menu_DebugMode => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This exit entry is a separate key from the login title shown when closing.
    /// </summary>
    [DefaultTranslation("Exit", "Menu")]
    public string Text_Menu_Exit => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// Login and Logout are two keys, so each state of the entry can be translated on its own.
    /// </summary>
    [DefaultTranslation("Login", "Menu")]
    public string Text_Menu_Login => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the counterpart of the Login entry above.
    /// </summary>
    [DefaultTranslation("Logout", "Menu")]
    public string Text_Menu_Logout => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This menu label matches the Overview section's name but is filed under Menu.
    /// </summary>
    [DefaultTranslation("Overview", "Menu")]
    public string Text_Menu_Overview => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This menu label is separate from the settings login title in LoginDialog.
    /// </summary>
    [DefaultTranslation("Settings", "Menu")]
    public string Text_Menu_Settings => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the menu label for showing the test panel. The panel's own settings texts are under
    /// SettingsDisplay.
    /// </summary>
    [DefaultTranslation("Show Test Panel", "Menu")]
    public string Text_Menu_ShowTestPanel => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #region Layouts

    #region Status Image Layout

    /// <summary>
    /// The LED, X and Y headers exist for several layouts, each under its own key and section.
    /// Translating or changing the default for one layout leaves the others as they were. Changing
    /// all of them means editing each entry.
    /// </summary>
    [DefaultTranslation("LED", "ClipStateGridLayout")]
    public string Text_ClipStateGridLayout_ColumnHeaderLED => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The X and Y headers repeat under each layout section with single-letter defaults, shown as
    /// stored.
    /// </summary>
    [DefaultTranslation("X", "ClipStateGridLayout")]
    public string Text_ClipStateGridLayout_ColumnHeaderX => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This Y header belongs to ClipStateGridLayout. The list and data-grid layouts have their own
    /// keys for it.
    /// </summary>
    [DefaultTranslation("Y", "ClipStateGridLayout")]
    public string Text_ClipStateGridLayout_ColumnHeaderY => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #region Status Image Empty Layout

    /// <summary>
    /// These entries repeat the grid layout's headers with separate keys. The empty-test grid can
    /// therefore carry different wording from the normal grid.
    /// </summary>
    [DefaultTranslation("LED", "ClipStateEmptyTestGridLayout")]
    public string Text_ClipStateEmptyTestGridLayout_ColumnHeaderLED => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the empty-test grid's X header, filed under its own section.
    /// </summary>
    [DefaultTranslation("X", "ClipStateEmptyTestGridLayout")]
    public string Text_ClipStateEmptyTestGridLayout_ColumnHeaderX => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the empty-test grid's Y header, separate from the normal grid's.
    /// </summary>
    [DefaultTranslation("Y", "ClipStateEmptyTestGridLayout")]
    public string Text_ClipStateEmptyTestGridLayout_ColumnHeaderY => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #region Data Grid Layout

    /// <summary>
    /// The data-grid layout repeats the LED, X and Y headers a third time under its DataGridLayout
    /// section.
    /// </summary>
    [DefaultTranslation("LED", "DataGridLayout")]
    public string Text_DataGridLayout_ColumnHeaderLED => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the data-grid X header, independent of the status-image layouts' headers.
    /// </summary>
    [DefaultTranslation("X", "DataGridLayout")]
    public string Text_DataGridLayout_ColumnHeaderX => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the data-grid Y header, independent of the status-image layouts' headers.
    /// </summary>
    [DefaultTranslation("Y", "DataGridLayout")]
    public string Text_DataGridLayout_ColumnHeaderY => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #region Image Layout

    /// <summary>
    /// This long message has no placeholder, so it cannot name the board or layout that failed to
    /// load.
    /// </summary>
    [DefaultTranslation("Error during loading the board layout of the current test. Please check the configuration of the board layout to use this operator view layout.", "ImageLayout")]
    public string Text_ImageLayout_LoadImageFailed => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// Reset and Save are two keys for the image layout's settings buttons, filed under
    /// ImageLayout.
    /// </summary>
    [DefaultTranslation("Reset", "ImageLayout")]
    public string Text_ImageLayout_ResetSettings => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the Save counterpart of the Reset label above.
    /// </summary>
    [DefaultTranslation("Save", "ImageLayout")]
    public string Text_ImageLayout_SaveSettings => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The trailing colon is part of the text, so the view shows it as given. A translation has to
    /// supply its own colon or equivalent punctuation.
    /// </summary>
    [DefaultTranslation("Zoom:", "ImageLayout")]
    public string Text_ImageLayout_ZoomIsEnabled => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This label carries no trailing colon, unlike the Zoom label above it.
    /// </summary>
    [DefaultTranslation("Content Type", "ImageLayout")]
    public string Text_ImageLayout_ContentType => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #region List Layout

    /// <summary>
    /// The list layout has its own column header keys, including X, Y and LED, apart from the grid
    /// layouts.
    /// </summary>
    [DefaultTranslation("Address", "ListLayout")]
    public string Text_ListLayout_ColumnHeaderAddress => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The key says TestState while the default says "Clip State". The default is what is shown.
    /// </summary>
    [DefaultTranslation("Clip State", "ListLayout")]
    public string Text_ListLayout_ColumnHeaderTestState => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This LED header belongs to the list layout, separate from the grid layouts' LED headers.
    /// </summary>
    [DefaultTranslation("LED", "ListLayout")]
    public string Text_ListLayout_ColumnHeaderLED => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This list column "Description" is separate from the About dialog's and the Overview's
    /// Description keys.
    /// </summary>
    [DefaultTranslation("Description", "ListLayout")]
    public string Text_ListLayout_ColumnHeaderDescription => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This "Name" header is one of several identically worded but independent keys.
    /// </summary>
    [DefaultTranslation("Name", "ListLayout")]
    public string Text_ListLayout_ColumnHeaderName => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// These list-layout X and Y headers are the fourth copy of those defaults.
    /// </summary>
    [DefaultTranslation("X", "ListLayout")]
    public string Text_ListLayout_ColumnHeaderX => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This list-layout Y header pairs with the X header above.
    /// </summary>
    [DefaultTranslation("Y", "ListLayout")]
    public string Text_ListLayout_ColumnHeaderY => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The key names this ClipGroup, and the default shown is "Group".
    /// </summary>
    [DefaultTranslation("Group", "ListLayout")]
    public string Text_ListLayout_ColumnHeaderClipGroup => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The key repeats "Clip" twice. Renaming the property changes the getter passed to
    /// GetTranslationKey, so existing translations may no longer match it.
    /// </summary>
    [DefaultTranslation("Clip Simulation", "ListLayout")]
    public string Text_ListLayout_ColumnHeaderClipClipSimulation => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// Release and Press are the two actions of the clip simulation column, each under its own key.
    /// </summary>
    [DefaultTranslation("Release", "ListLayout")]
    public string Text_ListLayout_ClipSimulationRelease => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the Press counterpart of the Release action above.
    /// </summary>
    [DefaultTranslation("Press", "ListLayout")]
    public string Text_ListLayout_ClipSimulationPress => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #region Matrix Layout

    /// <summary>
    /// Like the image layout's load error, this message is fixed and names no clip or coordinate.
    /// </summary>
    [DefaultTranslation("The coordinates for the clips of the current test are not complete. Please set all coordinates to use this operator view layout.", "MatrixLayout")]
    public string Text_MatrixLayout_InvalidCoordinates => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #region Operator Header

    /// <summary>
    /// The default "OrderNumber" has no space and is shown exactly like that unless a translation
    /// replaces it.
    /// </summary>
    [DefaultTranslation("OrderNumber", "OperatorHeader")]
    public string Text_OperatorHeader_OrderNumber => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The basic and extended headers both have a "Board" key, each under its own section.
    /// </summary>
    [DefaultTranslation("Board", "OperatorHeader")]
    public string Text_OperatorHeader_Board => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// "OrderType" is also written without a space in the default.
    /// </summary>
    [DefaultTranslation("OrderType", "OperatorHeader")]
    public string Text_OperatorHeader_OrderType => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the basic header's result label. The extended header has its own.
    /// </summary>
    [DefaultTranslation("Result", "OperatorHeader")]
    public string Text_OperatorHeader_Result => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #region Extended Operator Header

    /// <summary>
    /// The extended header repeats the basic header's labels under ExtendedOperatorHeader keys, and
    /// adds count, project and user labels.
    /// </summary>
    [DefaultTranslation("OrderNumber", "ExtendedOperatorHeader")]
    public string Text_ExtendedOperatorHeader_OrderNumber => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the extended header's Board label, separate from the basic header's.
    /// </summary>
    [DefaultTranslation("Board", "ExtendedOperatorHeader")]
    public string Text_ExtendedOperatorHeader_Board => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The leading "#" is part of the default text and is shown as stored.
    /// </summary>
    [DefaultTranslation("#Wrong", "ExtendedOperatorHeader")]
    public string Text_ExtendedOperatorHeader_ClipCount => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The key is named ClientTestsCount while the default shows "#All". The default, not the key,
    /// is displayed.
    /// </summary>
    [DefaultTranslation("#All", "ExtendedOperatorHeader")]
    public string Text_ExtendedOperatorHeader_ClientTestsCount => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This project-name label exists only in the extended header.
    /// </summary>
    [DefaultTranslation("Project Name", "ExtendedOperatorHeader")]
    public string Text_ExtendedOperatorHeader_ProjectName => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// "User" and "#User" below are separate keys. One labels the user and the other a count.
    /// </summary>
    [DefaultTranslation("User", "ExtendedOperatorHeader")]
    public string Text_ExtendedOperatorHeader_User => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The key is named SessionTestsCount, and the default shows "#User" with the leading "#".
    /// </summary>
    [DefaultTranslation("#User", "ExtendedOperatorHeader")]
    public string Text_ExtendedOperatorHeader_SessionTestsCount => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the extended header's OrderType label, again without a space.
    /// </summary>
    [DefaultTranslation("OrderType", "ExtendedOperatorHeader")]
    public string Text_ExtendedOperatorHeader_OrderType => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the extended header's result label, separate from the basic header's.
    /// </summary>
    [DefaultTranslation("Result", "ExtendedOperatorHeader")]
    public string Text_ExtendedOperatorHeader_Result => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #region Operator State

    /// <summary>
    /// The two operator-state labels have no colon or unit, so any unit has to come from the view
    /// or a translation.
    /// </summary>
    [DefaultTranslation("Test Duration", "OperatorState")]
    public string Text_OperatorState_TestDuration => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This pairs with the test duration label above in the OperatorState section.
    /// </summary>
    [DefaultTranslation("Remaining", "OperatorState")]
    public string Text_OperatorState_Remaining => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #region Operator Window

    /// <summary>
    /// This operator-window prompt is separate from the dashboard scan watermark further down.
    /// </summary>
    [DefaultTranslation("Please scan to start", "OperatorWindow")]
    public string Text_OperatorWindow_ScanToStartInstruction => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This button sits in the dashboard configuration dialog of the operator window, with its own
    /// Cancel key.
    /// </summary>
    [DefaultTranslation("Cancel", "OperatorWindow")]
    public string Text_OperatorWindow_DashboardConfigurationText_ButtonCancel => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This default also uses "Ok" rather than "OK". Its key is separate from every other dialog's
    /// button.
    /// </summary>
    [DefaultTranslation("Ok", "OperatorWindow")]
    public string Text_OperatorWindow_DashboardConfigurationText_ButtonAffirmative => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// These five dashboard headers share the default "Configuration" but have separate keys. A
    /// translation may word each dashboard type differently. Editing one default does not change
    /// the rest.
    /// </summary>
    [DefaultTranslation("Configuration", "OperatorWindow")]
    public string Text_OperatorWindow_DashboardConfigurationText_Header => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the chart dashboard's configuration header, sharing the "Configuration" default.
    /// </summary>
    [DefaultTranslation("Configuration", "OperatorWindow")]
    public string Text_OperatorWindow_DashboardConfigurationChart_Header => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the image dashboard's configuration header.
    /// </summary>
    [DefaultTranslation("Configuration", "OperatorWindow")]
    public string Text_OperatorWindow_DashboardConfigurationImage_Header => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the web dashboard's configuration header.
    /// </summary>
    [DefaultTranslation("Configuration", "OperatorWindow")]
    public string Text_OperatorWindow_DashboardConfigurationWeb_Header => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the progress dashboard's configuration header, the last of the five.
    /// </summary>
    [DefaultTranslation("Configuration", "OperatorWindow")]
    public string Text_OperatorWindow_DashboardConfigurationProgress_Header => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// These configuration labels carry their own colon as well. Translations are expected to
    /// include it, since the text is shown as stored.
    /// </summary>
    [DefaultTranslation("Image Path:", "OperatorWindow")]
    public string Text_OperatorWindow_DashboardConfigurationImage_Path => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// Like the image path label above, this default carries its own trailing colon.
    /// </summary>
    [DefaultTranslation("Url:", "OperatorWindow")]
    public string Text_OperatorWindow_DashboardConfigurationWeb_Url => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The orientation label also ends in a colon that belongs to the text.
    /// </summary>
    [DefaultTranslation("Orientation:", "OperatorWindow")]
    public string Text_OperatorWindow_DashboardConfigurationProgress_Orientation => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This watermark keeps the trailing ellipsis used by the other watermark texts.
    /// </summary>
    [DefaultTranslation("Click here to scan ...", "OperatorWindow")]
    public string Text_OperatorWindow_DashboardScan_Watermark => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #endregion

    #region Overview

    /// <summary>
    /// The Overview section groups headers and column names for the overview page, each under its
    /// own key.
    /// </summary>
    [DefaultTranslation("Current Test", "Overview")]
    public string Text_Overview_HeaderTestInformation => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The headers for service, scanner and receiver below are each a separate key.
    /// </summary>
    [DefaultTranslation("Service", "Overview")]
    public string Text_Overview_HeaderService => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the scanner header in the Overview section.
    /// </summary>
    [DefaultTranslation("Scanner", "Overview")]
    public string Text_Overview_HeaderScanner => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the receiver header, which the RS232 column headers further down appear to belong to
    /// by name.
    /// </summary>
    [DefaultTranslation("Receiver", "Overview")]
    public string Text_Overview_HeaderReceiver => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The header default says "Log Messages", while the key says Logging.
    /// </summary>
    [DefaultTranslation("Log Messages", "Overview")]
    public string Text_Overview_HeaderLogging => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This header is separate from the log messages header above.
    /// </summary>
    [DefaultTranslation("Latest Service Errors", "Overview")]
    public string Text_Overview_HeaderLatestServiceErrors => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The column headers that follow are shared among overview tables only through identical
    /// defaults. Each key stands alone.
    /// </summary>
    [DefaultTranslation("Status", "Overview")]
    public string Text_Overview_ColumnHeaderStatus => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This Overview "Description" column is independent of the list layout's key with the same
    /// default.
    /// </summary>
    [DefaultTranslation("Description", "Overview")]
    public string Text_Overview_ColumnHeaderDescription => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This "Name" column and the RS232 device-name column below share the default but not the key.
    /// </summary>
    [DefaultTranslation("Name", "Overview")]
    public string Text_Overview_ColumnHeaderName => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the details column header of the Overview section.
    /// </summary>
    [DefaultTranslation("Details", "Overview")]
    public string Text_Overview_ColumnHeaderDetails => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The timestamp, log level and message headers are the log table's columns, each a separate
    /// key.
    /// </summary>
    [DefaultTranslation("Timestamp", "Overview")]
    public string Text_Overview_ColumnHeaderTimestamp => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the log level column header, written as two words in the default.
    /// </summary>
    [DefaultTranslation("Log Level", "Overview")]
    public string Text_Overview_ColumnHeaderLogLevel => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the message column of the log table.
    /// </summary>
    [DefaultTranslation("Message", "Overview")]
    public string Text_Overview_ColumnHeaderMessage => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This RS232 "Name" header is independent of the general Name column above.
    /// </summary>
    [DefaultTranslation("Name", "Overview")]
    public string Text_Overview_ColumnHeaderRS232DeviceName => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// "Com Port" is shown as two words, exactly as stored.
    /// </summary>
    [DefaultTranslation("Com Port", "Overview")]
    public string Text_Overview_ColumnHeaderRS232ComPort => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// Enabled and Receiving are two RS232 column headers with separate keys.
    /// </summary>
    [DefaultTranslation("Enabled", "Overview")]
    public string Text_Overview_ColumnHeaderRS232Enabled => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the last RS232 column header, the counterpart of Enabled above.
    /// </summary>
    [DefaultTranslation("Receiving", "Overview")]
    public string Text_Overview_ColumnHeaderRS232Receiving => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #region Settings Dialog

    #region Settings General

    /// <summary>
    /// The section name here differs from the region title, and the section name is what this entry
    /// is filed under.
    /// </summary>
    [DefaultTranslation("Allow Group Release", "SettingsTestParameters")]
    public string Text_SettingsTestParameters_GroupCanGetNioEnabled => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #region Settings Processing Statistic Data

    /// <summary>
    /// The statistic-data entries are a header and four action labels, each under
    /// SettingsProcessingStatisticData.
    /// </summary>
    [DefaultTranslation("Statistic Data", "SettingsProcessingStatisticData")]
    public string Text_SettingsProcessingStatisticData_Header => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The CSV and XML export labels are separate keys. Each includes its own trailing ellipsis.
    /// </summary>
    [DefaultTranslation("Export test data to CSV file ...", "SettingsProcessingStatisticData")]
    public string Text_SettingsProcessingStatisticData_ExportCSVFile => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the XML counterpart of the CSV export label above.
    /// </summary>
    [DefaultTranslation("Export test data to XML file ...", "SettingsProcessingStatisticData")]
    public string Text_SettingsProcessingStatisticData_ExportXMLFile => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The ClipLog and test-data destination labels end in "to ...". The destination itself is not
    /// part of the text.
    /// </summary>
    [DefaultTranslation("Export ClipLog to ...", "SettingsProcessingStatisticData")]
    public string Text_SettingsProcessingStatisticData_ClipLogDestination => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This destination label pairs with the ClipLog destination label above.
    /// </summary>
    [DefaultTranslation("Export test data to ...", "SettingsProcessingStatisticData")]
    public string Text_SettingsProcessingStatisticData_TestDataDestination => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #region Settings Scanners

    #region Scancode

    /// <summary>
    /// The settings and sequence entries share the defaults "Type" and "Name" but use different
    /// keys. Each can be translated on its own.
    /// </summary>
    [DefaultTranslation("Type", "SettingsScanner")]
    public string Text_SettingsScanner_ScanCodeSettingsScanCodeType => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the name column for scancode settings, separate from the sequence name column below.
    /// </summary>
    [DefaultTranslation("Name", "SettingsScanner")]
    public string Text_SettingsScanner_ScanCodeSettingsName => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This "Type" label is the sequence counterpart of the settings type above.
    /// </summary>
    [DefaultTranslation("Type", "SettingsScanner")]
    public string Text_SettingsScanner_ScanCodeSequenceScanCodeType => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the sequence name label, separate from the settings name label above.
    /// </summary>
    [DefaultTranslation("Name", "SettingsScanner")]
    public string Text_SettingsScanner_ScanCodeSequenceName => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This label exists only for sequences. The settings entries above have no enforce
    /// counterpart.
    /// </summary>
    [DefaultTranslation("Enforce Sequence", "SettingsScanner")]
    public string Text_SettingsScanner_ScanCodeSequenceEnforce => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #region Scancode Sequence

    /// <summary>
    /// The plural and singular headers are two keys for the list and for a single sequence.
    /// </summary>
    [DefaultTranslation("Scancode Sequences", "SettingsScanner")]
    public string Text_SettingsScanner_ScanCodeSequencesHeader => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the singular sequence header, the counterpart of the plural one above.
    /// </summary>
    [DefaultTranslation("Scancode Sequence", "SettingsScanner")]
    public string Text_SettingsScanner_ScanCodeSequenceHeader => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The sequence editor and the scancode configuration below repeat the same labels under
    /// separate keys. Changing one default leaves the matching label in the other panel unchanged.
    /// </summary>
    [DefaultTranslation("Type", "SettingsScanner")]
    public string Text_SettingsScanner_ScanCodeSequenceType => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// Each sequence column from here through Separator has a twin in the scancode configuration
    /// section.
    /// </summary>
    [DefaultTranslation("Scan Pattern", "SettingsScanner")]
    public string Text_SettingsScanner_ScanCodeSequenceScanPattern => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the sequence comment column, twin of the configuration comment column.
    /// </summary>
    [DefaultTranslation("Comment", "SettingsScanner")]
    public string Text_SettingsScanner_ScanCodeSequenceComment => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The key says KeepScan while the default shows only "Keep".
    /// </summary>
    [DefaultTranslation("Keep", "SettingsScanner")]
    public string Text_SettingsScanner_ScanCodeSequenceKeepScan => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the sequence prefix column, with a twin in the configuration section.
    /// </summary>
    [DefaultTranslation("Prefix", "SettingsScanner")]
    public string Text_SettingsScanner_ScanCodeSequencePrefix => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the sequence transform pattern column, with a twin in the configuration section.
    /// </summary>
    [DefaultTranslation("Transform Pattern", "SettingsScanner")]
    public string Text_SettingsScanner_ScanCodeSequenceTransformPattern => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the sequence separator column, the last of the twinned labels.
    /// </summary>
    [DefaultTranslation("Separator", "SettingsScanner")]
    public string Text_SettingsScanner_ScanCodeSequenceSeparator => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// Add, Remove, Up and Down are the sequence list's buttons. They have no twins in the
    /// configuration section.
    /// </summary>
    [DefaultTranslation("Add", "SettingsScanner")]
    public string Text_SettingsScanner_ScanCodeSequenceAdd => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the Remove button of the sequence list.
    /// </summary>
    [DefaultTranslation("Remove", "SettingsScanner")]
    public string Text_SettingsScanner_ScanCodeSequenceRemove => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// Up and Down are separate keys for moving an entry within the sequence.
    /// </summary>
    [DefaultTranslation("Up", "SettingsScanner")]
    public string Text_SettingsScanner_ScanCodeSequenceUp => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the Down counterpart of the Up button above.
    /// </summary>
    [DefaultTranslation("Down", "SettingsScanner")]
    public string Text_SettingsScanner_ScanCodeSequenceDown => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #region ScanCode Configuration

    /// <summary>
    /// This header writes "configuration" in lower case, while the sequence headers capitalise each
    /// word.
    /// </summary>
    [DefaultTranslation("Scancode configuration", "SettingsScanner")]
    public string Text_SettingsScanner_ScanCodeConfigurationHeader => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// These mirror the sequence editor's labels with their own keys. Both panels have to be edited
    /// to keep them aligned.
    /// </summary>
    [DefaultTranslation("Type", "SettingsScanner")]
    public string Text_SettingsScanner_ScanCodeConfigurationType => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the configuration scan pattern label, twin of the sequence label.
    /// </summary>
    [DefaultTranslation("Scan Pattern", "SettingsScanner")]
    public string Text_SettingsScanner_ScanCodeConfigurationScanPattern => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the configuration comment label, twin of the sequence label.
    /// </summary>
    [DefaultTranslation("Comment", "SettingsScanner")]
    public string Text_SettingsScanner_ScanCodeConfigurationComment => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// As in the sequence editor, the key says KeepScan and the default shows "Keep".
    /// </summary>
    [DefaultTranslation("Keep", "SettingsScanner")]
    public string Text_SettingsScanner_ScanCodeConfigurationKeepScan => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the configuration prefix label, twin of the sequence label.
    /// </summary>
    [DefaultTranslation("Prefix", "SettingsScanner")]
    public string Text_SettingsScanner_ScanCodeConfigurationPrefix => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the configuration transform pattern label, twin of the sequence label.
    /// </summary>
    [DefaultTranslation("Transform Pattern", "SettingsScanner")]
    public string Text_SettingsScanner_ScanCodeConfigurationTransformPattern => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the last of the mirrored configuration labels.
    /// </summary>
    [DefaultTranslation("Separator", "SettingsScanner")]
    public string Text_SettingsScanner_ScanCodeConfigurationSeparator => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #endregion

    #region Settings Operator

    /// <summary>
    /// This title is a separate key from the add-operator dialog's own title. Changing one leaves
    /// the other as it is.
    /// </summary>
    [DefaultTranslation("Add new operator", "SettingsOperators")]
    public string Text_SettingsOperators_AddNewOperatorDialogTitle => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #region Settings Monitor

    [DefaultTranslation("Window Configruation", "SettingsMonitor")]
    public string Text_SettingsMonitor_WindowConfiguration => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The monitor settings entries below are selection prompts and headers in the SettingsMonitor
    /// section.
    /// </summary>
    [DefaultTranslation("Preview", "SettingsMonitor")]
    public string Text_SettingsMonitor_HeaderPreview => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// Monitor, window type, header and layout each have their own "Select" prompt key.
    /// </summary>
    [DefaultTranslation("Select Monitor", "SettingsMonitor")]
    public string Text_SettingsMonitor_SelectMonitor => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the window type selection prompt.
    /// </summary>
    [DefaultTranslation("Select Window Type", "SettingsMonitor")]
    public string Text_SettingsMonitor_SelectWindowType => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the header selection prompt.
    /// </summary>
    [DefaultTranslation("Select Header", "SettingsMonitor")]
    public string Text_SettingsMonitor_SelectHeader => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the layout selection prompt, which the empty preview text below refers to.
    /// </summary>
    [DefaultTranslation("Select Layout", "SettingsMonitor")]
    public string Text_SettingsMonitor_SelectLayout => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This text appears in the preview while no layout is selected for the monitor.
    /// </summary>
    [DefaultTranslation("Select a layout if you want to use the selected monitor.", "SettingsMonitor")]
    public string Text_SettingsMonitor_PreviewEmptyText => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The key says OperatorHeaderSelection while the default shows "Operator Windows".
    /// </summary>
    [DefaultTranslation("Operator Windows", "SettingsMonitor")]
    public string Text_SettingsMonitor_HeaderOperatorHeaderSelection => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    
    /// <summary>
    /// Logo position and horizontal alignment are two separate settings labels.
    /// </summary>
    [DefaultTranslation("Logo Position", "SettingsMonitor")]
    public string Text_SettingsMonitor_LogoPosition => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the horizontal alignment label, the counterpart of the logo position label above.
    /// </summary>
    [DefaultTranslation("Horizontal Logo Alignment", "SettingsMonitor")]
    public string Text_SettingsMonitor_HorizontalLogoAlignment => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #region Settings Display

    #region Settings

    /// <summary>
    /// This headline covers the style entries that follow in the SettingsDisplay section.
    /// </summary>
    [DefaultTranslation("Style Configuration", "SettingsDisplay")]
    public string Text_SettingsDisplay_HeadlineStyleConfiguration => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #region Status Selection

    /// <summary>
    /// The selection label and its description below are separate keys.
    /// </summary>
    [DefaultTranslation("Selected clip status", "SettingsDisplay")]
    public string Text_SettingsDisplay_StatusSelection => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// This is the description for the status selection label above.
    /// </summary>
    [DefaultTranslation("Clip status", "SettingsDisplay")]
    public string Text_SettingsDisplay_StatusSelectionDescription => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// Separate entries describe the cliptest and emptytest styles, so the two can be named
    /// differently in a translation.
    /// </summary>
    [DefaultTranslation("Cliptest Style", "SettingsDisplay")]
    public string Text_SettingsDisplay_StatusSelectionCliptestDescription => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// This is the emptytest counterpart of the cliptest style description above.
    /// </summary>
    [DefaultTranslation("Emptytest Style", "SettingsDisplay")]
    public string Text_SettingsDisplay_StatusSelectionEmptytestDescription => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// Background and Foreground are two separate style labels.
    /// </summary>
    [DefaultTranslation("Background", "SettingsDisplay")]
    public string Text_SettingsDisplay_StyleSelectionBackground => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// This is the foreground counterpart of the background label above.
    /// </summary>
    [DefaultTranslation("Foreground", "SettingsDisplay")]
    public string Text_SettingsDisplay_StyleSelectionForeground => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// This label keeps its trailing ellipsis as part of the text.
    /// </summary>
    [DefaultTranslation("More Colors ...", "SettingsDisplay")]
    public string Text_SettingsDisplay_ColorSelectionMoreColors => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// This option text has no placeholder. The hint below contains a quoted {0} slot whose
    /// argument comes from the caller.
    /// </summary>
    [DefaultTranslation("Use different styles for Cliptest and Emptytest", "SettingsDisplay")]
    public string Text_SettingsDisplay_StyleSelectionUseDifferentStyles => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// This default holds a {0} placeholder inside the quotes. The same rule applies: a translation
    /// must keep {0} and must not add higher indexes. If it does, formatting with a single argument
    /// drops the value or throws.
    /// </summary>
    [DefaultTranslation("Check the option \"{0}\" to change the configuration for Emptytests", "SettingsDisplay")]
    public string Text_SettingsDisplay_ColorSelectionUseDifferentStylesHint => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// Three headers cover cliptest only, emptytest only, and both together. The view picks one of
    /// them, so all three need translations.
    /// </summary>
    [DefaultTranslation("Style for Cliptests", "SettingsDisplay")]
    public string Text_SettingsDisplay_ColorSelectionHeaderCliptest => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// This is the emptytest-only header, one of the three variants.
    /// </summary>
    [DefaultTranslation("Style for Emptytests", "SettingsDisplay")]
    public string Text_SettingsDisplay_ColorSelectionHeaderEmptytest => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// This is the combined header, the third variant.
    /// </summary>
    [DefaultTranslation("Style for Cliptests and Emptytests", "SettingsDisplay")]
    public string Text_SettingsDisplay_ColorSelectionHeaderCliptestAndEmptytest => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// Font size, width, height and position are plain labels without units. Any unit comes from
    /// elsewhere.
    /// </summary>
    [DefaultTranslation("Font Size", "SettingsDisplay")]
    public string Text_SettingsDisplay_FontSize => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// This is the width label among the size and position settings.
    /// </summary>
    [DefaultTranslation("Width", "SettingsDisplay")]
    public string Text_SettingsDisplay_Width => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// This is the height label among the size and position settings.
    /// </summary>
    [DefaultTranslation("Height", "SettingsDisplay")]
    public string Text_SettingsDisplay_Height => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// This is the position label, the last of the plain style settings.
    /// </summary>
    [DefaultTranslation("Position", "SettingsDisplay")]
    public string Text_SettingsDisplay_Position => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #region Image Layout

    /// <summary>
    /// Diameter and Opacity label the image layout's clip settings. The tooltip below explains only
    /// the diameter.
    /// </summary>
    [DefaultTranslation("Diameter", "SettingsDisplay")]
    public string Text_SettingsDisplay_ImageLayoutDiameter => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// This opacity label has no tooltip counterpart in this class.
    /// </summary>
    [DefaultTranslation("Opacity", "SettingsDisplay")]
    public string Text_SettingsDisplay_ImageLayoutOpacity => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This tooltip is a separate key from the diameter label it explains.
    /// </summary>
    [DefaultTranslation("This setting configures the diameter of the clips in the image layout operator view.", "SettingsDisplay")]
    public string Text_SettingsDisplay_ImageLayoutDiameterToolTip => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #region Preview

    /// <summary>
    /// These preview defaults are short status codes rather than words. They are shown exactly as
    /// written unless a translation overrides them.
    /// </summary>
    [DefaultTranslation("GRPIO", "SettingsDisplay")]
    public string Text_SettingsDisplay_PreviewGRPIO => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// This is one of the short preview codes, shown as written unless a translation replaces it.
    /// </summary>
    [DefaultTranslation("IO", "SettingsDisplay")]
    public string Text_SettingsDisplay_PreviewIO => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// This is another preview status code.
    /// </summary>
    [DefaultTranslation("NIO", "SettingsDisplay")]
    public string Text_SettingsDisplay_PreviewNIO => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// This is another preview status code.
    /// </summary>
    [DefaultTranslation("NLNIO", "SettingsDisplay")]
    public string Text_SettingsDisplay_PreviewNLNIO => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// This is the last preview status code.
    /// </summary>
    [DefaultTranslation("UNCNF", "SettingsDisplay")]
    public string Text_SettingsDisplay_PreviewUNCNF => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #region SelectedRadioBoxItem

    /// <summary>
    /// These are the readable names for the selectable status types, kept apart from the short
    /// codes used in the preview.
    /// </summary>
    [DefaultTranslation("Group Ok", "SettingsDisplay")]
    public string Text_SettingsDisplay_TypeGroupOk => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// Each readable type name is a separate key from the preview codes above.
    /// </summary>
    [DefaultTranslation("Missing", "SettingsDisplay")]
    public string Text_SettingsDisplay_TypeMissing => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// This is the readable "Needless" type name.
    /// </summary>
    [DefaultTranslation("Needless", "SettingsDisplay")]
    public string Text_SettingsDisplay_TypeNeedless => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// This readable type uses "Ok", while the preview code uses "IO".
    /// </summary>
    [DefaultTranslation("Ok", "SettingsDisplay")]
    public string Text_SettingsDisplay_TypeOk => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// This is the readable "Unconfigured" type name.
    /// </summary>
    [DefaultTranslation("Unconfigured", "SettingsDisplay")]
    public string Text_SettingsDisplay_TypeUnconfigured => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #endregion

    #region TestPanel

    /// <summary>
    /// The test panel entries are filed under SettingsDisplay, like the style entries above.
    /// </summary>
    [DefaultTranslation("Test Panel Configuration", "SettingsDisplay")]
    public string Text_SettingsDisplay_HeaderTestPanelConfiguration => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// The key says HeaderFontSize while the default names test information. It is separate from
    /// the plain font size label.
    /// </summary>
    [DefaultTranslation("Test Information Font Size", "SettingsDisplay")]
    public string Text_SettingsDisplay_HeaderFontSize => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// This is the clip animation size header of the test panel settings.
    /// </summary>
    [DefaultTranslation("Clip Animation Size", "SettingsDisplay")]
    public string Text_SettingsDisplay_HeaderClipAnimationSize => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// This label pairs with its tooltip and unit entries below, and all three are separate keys.
    /// </summary>
    [DefaultTranslation("Clip change interval", "SettingsDisplay")]
    public string Text_SettingsDisplay_UpdateRate => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// This text tells the operator that the default is zero and that zero means changes appear as
    /// fast as possible. If the setting's default or the meaning of zero changes, this text and its
    /// translations must change with it.
    /// </summary>
    [DefaultTranslation("Increase this value if you encounter graphical delays. Default is zero which means graphical changes are displayed as fast as possible.", "SettingsDisplay")]
    public string Text_SettingsDisplay_UpdateRateToolTip => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// The unit is a separate entry from the label, so a translation can change the unit word
    /// without touching the setting's label.
    /// </summary>
    [DefaultTranslation("milliseconds", "SettingsDisplay")]
    public string Text_SettingsDisplay_UpdateRateUnit => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// The option texts below are phrased as checkbox captions with no placeholders.
    /// </summary>
    [DefaultTranslation("Disable clip updates in live mode", "SettingsDisplay")]
    public string Text_SettingsDisplay_DisableUpdatesInLiveMode => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// This caption describes turning off the synchronization check with the service.
    /// </summary>
    [DefaultTranslation("Disable check if test is synchronized with service", "SettingsDisplay")]
    public string Text_SettingsDisplay_DisableTestSyncCheck => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// This caption covers enabling filter and zoom modification.
    /// </summary>
    [DefaultTranslation("Enable filter and zoom modification", "SettingsDisplay")]
    public string Text_SettingsDisplay_FilteringZooming => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// This caption covers enabling confirmation of scans.
    /// </summary>
    [DefaultTranslation("Enable confirmation of scans", "SettingsDisplay")]
    public string Text_SettingsDisplay_ScanConfirmation => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #region Notifications

    /// <summary>
    /// This option is filed in the Notifications region under the SettingsDisplay section.
    /// </summary>
    [DefaultTranslation("Disable Animations", "SettingsDisplay")]
    public string Text_SettingsDisplay_NoAnimation => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The unit is part of the label text, so a translation must state the same unit the setting
    /// uses.
    /// </summary>
    [DefaultTranslation("Duration [sec]", "SettingsDisplay")]
    public string Text_SettingsDisplay_DesktopAlertDuration => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// This text tells the operator that 0 turns the popup off. Translations must keep that
    /// meaning, and the text has to follow any change in how a zero duration is handled.
    /// </summary>
    [DefaultTranslation("The popup duration describes how long the popup will be shown.To disable the popup window select 0.", "SettingsDisplay")]
    public string Text_SettingsDisplay_DesktopAlertDurationToolTip => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The popup header and the error and info headers below are three separate keys.
    /// </summary>
    [DefaultTranslation("Popup Notifications", "SettingsDisplay")]
    public string Text_SettingsDisplay_DesktopAlertHeader => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// This is the error notifications header.
    /// </summary>
    [DefaultTranslation("Error Notifications", "SettingsDisplay")]
    public string Text_SettingsDisplay_DesktopAlertErrorHeader => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));
    /// <summary>
    /// This is the info notifications header.
    /// </summary>
    [DefaultTranslation("Info Notifications", "SettingsDisplay")]
    public string Text_SettingsDisplay_DesktopAlertInfoHeader => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #endregion

    #endregion

    #region StartupDialog

    /// <summary>
    /// The desktop and startup shortcut options are two separate keys.
    /// </summary>
    [DefaultTranslation("Create desktop shortcut", "StartupDialog")]
    public string Text_StartupDialog_CreateDesktopShortcut => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The key says CreateStartupShortcut while the default says "startup entry".
    /// </summary>
    [DefaultTranslation("Create startup entry", "StartupDialog")]
    public string Text_StartupDialog_CreateStartupShortcut => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The instruction and the title are separate keys with slightly different wording, and each
    /// needs its own translation.
    /// </summary>
    [DefaultTranslation("Please enter a ClientID.", "StartupDialog")]
    public string Text_StartupDialog_Instruction => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the title counterpart of the instruction above.
    /// </summary>
    [DefaultTranslation("Enter a ClientID", "StartupDialog")]
    public string Text_StartupDialog_Title => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This default holds a {0} placeholder, so a translation has to keep it. If the text is
    /// formatted with one argument, a translation without {0} silently drops the value. A
    /// translation using {1} or higher makes string.Format throw a FormatException.
    /// </summary>
    [DefaultTranslation("The configured service uri '{0}' is invalid. Please check the configuration and try again to connect to the DORLELIO.Cliptest.Service.", "StartupDialog")]
    public string Text_StartupDialog_MessageUriError => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This title pairs with the uri error message above and has no placeholder itself.
    /// </summary>
    [DefaultTranslation("Invalid service uri", "StartupDialog")]
    public string Text_StartupDialog_TitleUriError => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The startup dialog's buttons use standard defaults under StartupDialog keys.
    /// </summary>
    [DefaultTranslation("OK", "StartupDialog")]
    public string Text_StartupDialog_ButtonAffirmative => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the startup dialog's negative button.
    /// </summary>
    [DefaultTranslation("Cancel", "StartupDialog")]
    public string Text_StartupDialog_ButtonNegative => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #region UserInteractionDialog

    /// <summary>
    /// This entry shares its default with the confirm-printing title, but the key is separate.
    /// </summary>
    [DefaultTranslation("Quality Related Events", "UserInteractionDialog")]
    public string Text_UserInteraction_Title => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This validation text has its own key apart from the identical messages in the login and
    /// add-operator dialogs.
    /// </summary>
    [DefaultTranslation("The username can't be empty.", "UserInteractionDialog")]
    public string Validation_UserInteraction_UsernameEmpty => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This username label is the user-interaction dialog's own copy.
    /// </summary>
    [DefaultTranslation("Username", "UserInteractionDialog")]
    public string Text_UserInteraction_Username => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This instruction has no placeholder, so the listed issues are not part of the text.
    /// </summary>
    [DefaultTranslation("Please confirm the following issues during the test", "UserInteractionDialog")]
    public string Text_UserInteraction_Instruction => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This password label is the user-interaction dialog's own copy.
    /// </summary>
    [DefaultTranslation("Password", "UserInteractionDialog")]
    public string Text_UserInteraction_Password => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The affirmative button here reads "Confirm" rather than "OK".
    /// </summary>
    [DefaultTranslation("Confirm", "UserInteractionDialog")]
    public string Text_UserInteraction_ButtonAffirmative => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The negative button reads "Abort Test", which is also the menu entry's default under a
    /// separate key.
    /// </summary>
    [DefaultTranslation("Abort Test", "UserInteractionDialog")]
    public string Text_UserInteraction_ButtonNegative => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This Apply button is for the comment and is separate from the confirm button.
    /// </summary>
    [DefaultTranslation("Apply", "UserInteractionDialog")]
    public string Text_UserInteraction_ButtonApplyComment => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// The comment label and its validation message below are separate keys.
    /// </summary>
    [DefaultTranslation("Comment", "UserInteractionDialog")]
    public string Text_UserInteraction_Comment => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is a validation message for the comment field, kept apart from the field's label.
    /// </summary>
    [DefaultTranslation("Comment can't be empty.", "UserInteractionDialog")]
    public string Validation_UserInteraction_CommentEmpty => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #region DiscoverDialog

    /// <summary>
    /// This dialog uses "Apply" and "Close" instead of OK and Cancel, under DiscoverDialog keys.
    /// </summary>
    [DefaultTranslation("Apply", "DiscoverDialog")]
    public string Text_DiscoverDialog_ButtonAffirmative => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    /// <summary>
    /// This is the Close button, the negative counterpart of Apply above.
    /// </summary>
    [DefaultTranslation("Close", "DiscoverDialog")]
    public string Text_DiscoverDialog_ButtonNegative => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #region SelectItemHint

    /// <summary>
    /// This is the single hint shown when no item is selected, filed under its own section.
    /// </summary>
    [DefaultTranslation("Please select an item to change the configuration.", "SelectItemHintControl")]
    public string Text_SelectItemHintControl_Message => GetText(GetTranslationKey(System.Reflection.MethodBase.GetCurrentMethod()));

    #endregion

    #endregion
}
