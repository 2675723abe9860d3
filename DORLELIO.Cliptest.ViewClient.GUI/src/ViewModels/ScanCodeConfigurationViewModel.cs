/*
 * Presents one scanner message setting for editing and reports edits back to the shared settings
 * page. Update maps a stored setting's message type onto the smaller configurable set, then copies
 * that setting's values into the properties. Changing MessageType on its own first reloads the
 * default values for the new type. Every property setter ignores an unchanged value. MatchPattern,
 * Prefix, TransformPattern, Separator, ForceScan and MessageType also set the static
 * SettingsViewModel.SettingsChanged flag; Id, IsForceScanEditable and Comment do not.
 */
using System;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Dialogs;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.ViewClient.GUI.Enums;
using DialogSize = DORLELIO.Cliptest.Base.GUI.Enums.DialogSize;
using Prop = DORLELIO.Cliptest.ViewClient.GUI.Properties.Resources;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

/// <summary>
/// ViewModel für die Scancode-Konfiguration
/// </summary>
public partial class ScanCodeConfigurationViewModel : ViewModelBase
{
    private Guid _id;
    private ConfigurableScannerMessageType _messageType;
    private string _matchPattern;
    private string _prefix;
    private string _transformPattern;
    private string _separator;
    private bool _forceScan;
    private bool _isForceScanEditable;
    private string _comment;

    /// <summary>
    /// Eindeutige Id der Scanner-Nachricht
    /// </summary>
    public Guid Id
    {
        get => _id;
        set
        {
            // An unchanged value returns before notifying. The same equality guard in every setter
            // keeps reloads in SetDataFromMessageType from raising needless events or setting the
            // dirty flag.
            var triggerChanged = value == _id;
            if (triggerChanged) return;
            _id = value;
            RaisePropertyChanged(nameof(Id));
        }
    }

    /// <summary>
    /// Art der Scancode-Message
    /// </summary>
    public ConfigurableScannerMessageType MessageType
    {
        get => _messageType;
        set
        {
            var triggerChanged = value == _messageType;
            if (triggerChanged) return;
            // The defaults are loaded before the new type is stored. The enum is converted by
            // name, so each ConfigurableScannerMessageType member needs a ScannerMessageType
            // member of the same name; otherwise Enum.Parse throws and the type stays unchanged.
            // Switching from Login to Skip, for example, replaces all pattern fields with the Skip
            // defaults and overwrites any user edits.
            SetDataFromMessageType(ScannerMessageSetting.GetDefault((ScannerMessageType)Enum.Parse(typeof(ScannerMessageType), value.ToString()), 0, TestType.ClipTest));

            _messageType = value;
            RaisePropertyChanged(nameof(MessageType));
            // The dirty flag is also set when Update assigns a different type, not only when the
            // user picks one.
            SettingsViewModel.SettingsChanged = true;
        }
    }

    /// <summary>
    /// RegEx-Pattern um den Scancode einzulesen
    /// </summary>
    public string MatchPattern
    {
        get => _matchPattern;
        set
        {
            var triggerChanged = value == _matchPattern;
            if (triggerChanged) return;
            _matchPattern = value;
            RaisePropertyChanged(nameof(MatchPattern));
            SettingsViewModel.SettingsChanged = true;
        }
    }

    /// <summary>
    /// RegEx-Pattern um den Scancode zu suchen und/oder zu ersetzen
    /// </summary>
    public string Prefix
    {
        get => _prefix;
        set
        {
            var triggerChanged = value == _prefix;
            if (triggerChanged) return;
            _prefix = value;
            RaisePropertyChanged(nameof(Prefix));
            SettingsViewModel.SettingsChanged = true;
        }
    }

    /// <summary>
    /// RegEx-Pattern um den Scancode zu transformieren
    /// </summary>
    public string TransformPattern
    {
        get => _transformPattern;
        set
        {
            var triggerChanged = value == _transformPattern;
            if (triggerChanged) return;
            _transformPattern = value;
            RaisePropertyChanged(nameof(TransformPattern));
            SettingsViewModel.SettingsChanged = true;
        }
    }

    /// <summary>
    /// Separator für Scancodes
    /// </summary>
    public string Separator
    {
        get => _separator;
        set
        {
            var triggerChanged = value == _separator;
            if (triggerChanged) return;
            _separator = value;
            RaisePropertyChanged(nameof(Separator));
            SettingsViewModel.SettingsChanged = true;
        }
    }

    /// <summary>
    /// Definiert, ob der Scancode erzwungen weitergereicht werden soll
    /// </summary>
    public bool ForceScan
    {
        get => _forceScan;
        set
        {
            var triggerChanged = value == _forceScan;
            if (triggerChanged) return;
            _forceScan = value;
            RaisePropertyChanged(nameof(ForceScan));
            SettingsViewModel.SettingsChanged = true;
        }
    }

    /// <summary>
    /// Bound state that tells whether ForceScan may be changed. It is recomputed on each load in
    /// SetDataFromMessageType.
    /// </summary>
    public bool IsForceScanEditable
    {
        get => _isForceScanEditable;
        set
        {
            var triggerChanged = value == _isForceScanEditable;
            if (triggerChanged) return;
            _isForceScanEditable = value;
            RaisePropertyChanged(nameof(IsForceScanEditable));
        }
    }

    /// <summary>
    /// Kommentar für den Administrator
    /// </summary>
    public string Comment
    {
        get => _comment;
        set
        {
            var triggerChanged = value == _comment;
            if (triggerChanged) return;
            _comment = value;
            RaisePropertyChanged(nameof(Comment));
        }
    }

    /// <summary>
    /// Command zum Anzeigen der RegEx-Hilfe
    /// </summary>
    public System.Windows.Input.ICommand ShowHelpCommand { get; private set; }

    /// <summary>
    /// Diese Methode aktualisiert die Viewmodelwerte anhand der Übergebenen instanz
    /// </summary>
    /// <param name="setting">Das <see cref="ScannerMessageSetting"/></param>
    public void Update(ScannerMessageSetting setting)
    {
        // Several stored types collapse into one configurable type. The three Board variants
        // become Board, and ASCII, Custom and any unlisted type become Custom. Because of this
        // mapping, the loaded setting's real MessageType is not kept on this view model.
        switch (setting.MessageType)
        {
            case ScannerMessageType.Login: MessageType = ConfigurableScannerMessageType.Login; break;
            case ScannerMessageType.Logout: MessageType = ConfigurableScannerMessageType.Logout; break;
            case ScannerMessageType.Abort: MessageType = ConfigurableScannerMessageType.Abort; break;
            case ScannerMessageType.Skip: MessageType = ConfigurableScannerMessageType.Skip; break;
            case ScannerMessageType.Modules: MessageType = ConfigurableScannerMessageType.Modules; break;
            case ScannerMessageType.Board:
            case ScannerMessageType.Board2DCode_PartInfo:
            case ScannerMessageType.Board2DCode_Results:
                MessageType = ConfigurableScannerMessageType.Board; break;
            case ScannerMessageType.ASCII:
            case ScannerMessageType.Custom: MessageType = ConfigurableScannerMessageType.Custom; break;
            case ScannerMessageType.Order: MessageType = ConfigurableScannerMessageType.Order; break;
            default: MessageType = ConfigurableScannerMessageType.Custom; break;
        }

        // This must run after MessageType is assigned. If the type changed, the setter has just
        // loaded that type's defaults, and this call overwrites them with the stored values. In
        // the opposite order, a Board2DCode_Results setting loaded while Custom is shown would end
        // up with the Board defaults. If the type did not change, no defaults are loaded and only
        // this call applies.
        SetDataFromMessageType(setting);
    }

    /// <summary>
    /// Setzt die ViewModelwerte anhand <see cref="ScannerMessageType"/>
    /// </summary>
    /// <param name="setting">Das <see cref="ScannerMessageSetting"/></param>
    private void SetDataFromMessageType(ScannerMessageSetting setting)
    {
        Id = setting.Id;
        // The check uses the raw ScannerMessageType. Abort and Skip lock ForceScan editing, but
        // the stored ForceScan value is still copied below.
        var disableForceScan = setting.MessageType == ScannerMessageType.Abort || setting.MessageType == ScannerMessageType.Skip;
        IsForceScanEditable = !(disableForceScan);
        MatchPattern = setting.MatchPattern;
        // The ReplacePattern of the setting is shown as Prefix.
        Prefix = setting.ReplacePattern;
        TransformPattern = setting.TransformPattern;
        Separator = setting.Separator;
        ForceScan = setting.ForceScan;
        Comment = setting.Comment;
    }

    /// <summary>
    /// Zeigt die Hilfe anhand von <see cref="RegexHelpDialogViewModel"/>
    /// </summary>
    private async void ShowHelp(object parameter)
    {
        // Opens the regex help dialog with the resource title, owned by the main window, at a
        // fixed size. The method returns without waiting for the dialog result.
        DialogManager.ShowDialog(new RegexHelpDialogViewModel() {ViewName = Prop.SettingsRegexHelpTitle},PageViewModelBase.MainWindow,null,null,DialogSize.Fixed);
    }

    /// <summary>
    /// Help is always available, so a command bound to this never becomes disabled.
    /// </summary>
    private bool CanShowHelp(object parameter)
    {
        return true;
    }
}
