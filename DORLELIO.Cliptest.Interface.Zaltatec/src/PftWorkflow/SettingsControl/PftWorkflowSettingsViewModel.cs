using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;

using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.Misc;

using UserControl = System.Windows.Controls.UserControl;

namespace DORLELIO.Cliptest.Interface.ZALTATEC.PftWorkflow.SettingsControl;

/// <summary>
/// Holds an editable copy of a PftWorkflowSettings object for the settings panel. Update copies
/// values in, and Save builds a new settings object from the current values.
/// </summary>
public class PftWorkflowSettingsViewModel : INotifyPropertyChanged, IDataErrorInfo
{
    #region Fields

    /// <summary>
    /// Flag for use (or not use) pft workflow
    /// </summary>
    private bool _enablePftWorkflow;

    /// <summary>
    /// Flag for use (or not use) copy to create network image file
    /// </summary>
    private bool _useCopyToCreateNetworkFile;

    /// <summary>
    /// Format for generating unique numbers
    /// </summary>
    private string _uniqueNumberFormat;

    /// <summary>
    /// Identifier to appended to serial number during workflow
    /// </summary>
    private string _reworkIdentifier;

    /// <summary>
    /// Full path to pfteinst settings file
    /// </summary>
    private string _pathToPftSettingsIni;

    /// <summary>
    /// maximum number of cyclic redundancy code (barcode) repetition allowed
    /// </summary>
    private int _maxCrcInputRepetation;

    /// <summary>
    /// maximum number of incorrect password repetition allowed
    /// </summary>
    private int _maxPasswordInputRepetation;

    /// <summary>
    /// number of seconds to wait for cyclic redundancy code (barcode) generation
    /// </summary>
    private int _waitForCrcGenerationSeconds;

    /// <summary>
    /// The error
    /// </summary>
    private string _error;

    #endregion Fields

    #region Properties

    /// <summary>
    /// Gets the SelectPftIniDialog (file) command.
    /// </summary>
    /// <value>
    /// The select settings dialog command.
    /// </value>
    public ICommand SelectPftSettingsIniDialogCommand { get; }

    /// <summary>
    /// Gets or sets the path to PfT workflow settings ini.
    /// </summary>
    /// <value>
    /// The path to PfT workflow settings ini.
    /// </value>
    /// <remarks>
    /// Stub for XAML databinding. Just trigger property change for now...
    /// </remarks>
    public string PathToPftSettingsIni
    {
        get => _pathToPftSettingsIni;
        set
        {
            // PropertyChanged fires only on a real change. SettingsChanged below fires on every
            // assignment, even when the value is the same. All settings setters follow this
            // pattern.
            if (value != this._pathToPftSettingsIni)
            {
                this._pathToPftSettingsIni = value;
                this.NotifyPropertyChanged();
            }

            this.NotifySettingsChanged();
        }
    }

    /// <summary>
    /// Gets or sets the maximum CRC input repetition.
    /// </summary>
    /// <value>
    /// The maximum CRC input repetition.
    /// </value>
    /// <remarks>
    /// Stub for XAML databinding. Just trigger property change for now...
    /// </remarks>
    public int MaxCrcInputRepetition
    {
        get => _maxCrcInputRepetation;
        set
        {
            if (value != this._maxCrcInputRepetation)
            {
                this._maxCrcInputRepetation = value;
                this.NotifyPropertyChanged();
            }

            this.NotifySettingsChanged();
        }
    }

    /// <summary>
    /// Gets or sets the maximum password input repetition.
    /// </summary>
    /// <value>
    /// The maximum password input repetition.
    /// </value>
    /// <remarks>
    /// Stub for XAML databinding. Just trigger property change for now...
    /// </remarks>
    public int MaxPasswordInputRepetition
    {
        get => _maxPasswordInputRepetation;
        set
        {
            if (value != this._maxPasswordInputRepetation)
            {
                this._maxPasswordInputRepetation = value;
                this.NotifyPropertyChanged();
            }

            this.NotifySettingsChanged();
        }
    }

    /// <summary>
    /// Gets or sets the wait for CRC generation seconds.
    /// </summary>
    /// <value>
    /// The wait for CRC generation seconds.
    /// </value>
    /// <remarks>
    /// Stub for XAML databinding. Just trigger property change for now...
    /// </remarks>
    public int WaitForCrcGenerationSeconds
    {
        get => _waitForCrcGenerationSeconds;
        set
        {
            if (value != this._waitForCrcGenerationSeconds)
            {
                this._waitForCrcGenerationSeconds = value;
                this.NotifyPropertyChanged();
            }

            this.NotifySettingsChanged();
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [PFT workflow is [en/dis]abled].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [PFT workflow is [en/dis]abled]; otherwise, <c>false</c>.
    /// </value>
    public bool EnablePftWorkflow
    {
        get => _enablePftWorkflow;
        set
        {
            if (value != _enablePftWorkflow)
            {
                _enablePftWorkflow = value;
                NotifyPropertyChanged();
            }

            NotifySettingsChanged();
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [use copy to create network file].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [use copy to create network file]; otherwise, <c>false</c>.
    /// </value>
    public bool UseCopyToCreateNetworkFile
    {
        get => _useCopyToCreateNetworkFile;
        set
        {
            if (value != _useCopyToCreateNetworkFile)
            {
                _useCopyToCreateNetworkFile = value;
                NotifyPropertyChanged();
            }

            NotifySettingsChanged();
        }
    }

    /// <summary>
    /// Gets or sets the unique number format.
    /// </summary>
    /// <value>
    /// The unique number format.
    /// </value>
    public string UniqueNumberFormat
    {
        get => _uniqueNumberFormat;
        set
        {
            if (value != _uniqueNumberFormat)
            {
                _uniqueNumberFormat = value;
                NotifyPropertyChanged();
            }

            NotifySettingsChanged();
        }
    }

    /// <summary>
    /// Gets or sets the rework identifier.
    /// </summary>
    /// <value>
    /// The rework identifier.
    /// </value>
    public string ReworkIdentifier
    {
        get => _reworkIdentifier;
        set
        {
            if (value != _reworkIdentifier)
            {
                _reworkIdentifier = value;
                NotifyPropertyChanged();
            }

            NotifySettingsChanged();
        }
    }

    /// <summary>
    /// Gets or sets the view.
    /// </summary>
    /// <value>
    /// The view.
    /// </value>
    public UserControl View { get; set; }

    #endregion Properties

    #region Events

    /// <summary>
    /// Notifies us when our PfT settings have changed.
    /// </summary>
    public event EventHandler SettingsChanged;

    #endregion Events

    #region Methods

    /// <summary>
    /// Every setter except Error raises this, whether or not its value changed. One Update call
    /// therefore raises it eight times.
    /// </summary>
    private void NotifySettingsChanged() => SettingsChanged?.Invoke(this, EventArgs.Empty);

    #endregion Methods

    #region INotifyPropertyChanged Members

    /// <summary>
    /// Event for INotifyPropertyChanged
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Notifies the property changed.
    /// </summary>
    /// <param name="propertyName">Name of the property.</param>
    private void NotifyPropertyChanged([CallerMemberName] string propertyName = "") => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    #endregion INotifyPropertyChanged Members

    #region IDataErrorInfo Members

    /// <summary>
    /// Gets or sets the error message for this object.
    /// </summary>
    /// <value>
    /// The error message.
    /// </value>
    public string Error
    {
        get => _error;
        set
        {
            // Unlike the settings properties, changing Error never raises SettingsChanged.
            if (value != _error)
            {
                _error = value;
                NotifyPropertyChanged();
            }
        }
    }

    #endregion IDataErrorInfo Members

    #region IDataErrorInfo Members

    public string this[string columnName] => validate(columnName);

    #endregion IDataErrorInfo Members

    #region Methods

    private string validate(string properyName)
    {
        var result = string.Empty;

        return result;
    }

    /// <summary>
    /// Executes the SelectPftSettingsIniDialogExecuteHandler command.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    private void SelectPftSettingsIniDialogExecuteHandler(object parameter)
    {
        try
        {
            // With a blank path the dialog opens at its default folder. Otherwise it opens at the
            // folder holding the current file.
            using var dialog = new OpenFileDialog()
            {
                Title = "Select Settings File",
                Filter = "ini files|*.ini",
                InitialDirectory = string.IsNullOrWhiteSpace(PathToPftSettingsIni) ? string.Empty : new FileInfo(PathToPftSettingsIni).DirectoryName
            };

            // Cancelling leaves the path as it is and raises no events.
            if (dialog.ShowDialog() != DialogResult.OK)
                return;

            this.PathToPftSettingsIni = dialog.FileName;
        }
        catch (Exception e)
        {
            // Any exception from building or showing the dialog is logged and not rethrown. The
            // path keeps its old value.
            Logger.Log( LogLevels.Error, e );
        }
    }

    #endregion Methods

    #region Constructors

    public PftWorkflowSettingsViewModel( PftWorkflowSettings settings)
    {
        // An empty string means no object-level error under IDataErrorInfo.
        this.Error = string.Empty;

        // Command wireups...
        this.SelectPftSettingsIniDialogCommand = new RelayCommand( this.SelectPftSettingsIniDialogExecuteHandler );

        // No handler can be attached yet, so this first load raises neither PropertyChanged nor
        // SettingsChanged.
        this.Update( settings );
    }

    public PftWorkflowSettingsViewModel() : this( PftWorkflowSettings.GetDefaults() )
    {
    }

    #endregion Constructors

    /// <summary>
    /// Saves the settings to a <see cref="PftWorkflowSettings"/> object.
    /// </summary>
    /// <returns>PfT settings.</returns>
    public PftWorkflowSettings Save() =>
        new ()
        {
            EnablePftWorkflow = this.EnablePftWorkflow,
            PathToPftSettingsIni = this.PathToPftSettingsIni,
            MaxPasswordInputRepetition = this.MaxPasswordInputRepetition,
            MaxCrcInputRepetition = this.MaxCrcInputRepetition,
            WaitForCrcGenerationSeconds = this.WaitForCrcGenerationSeconds,
            UniqueNumberFormat = this.UniqueNumberFormat,
            UseCopyToCreateNetworkFile = this.UseCopyToCreateNetworkFile,
            ReworkIdentifier = this.ReworkIdentifier
        };

    /// <summary>
    /// Updates our UI settings from a <see cref="PftWorkflowSettings"/> object.
    /// </summary>
    /// <param name="settings">PfT settings.</param>
    public void Update( PftWorkflowSettings settings )
    {
        // Assigns through the setters so bound controls refresh. A null settings throws at the
        // first read and is logged, and nothing changes. If a later read fails, the values
        // assigned before it stay applied.
        try
        {
            // SettingsChanged fires after each assignment. Handlers can therefore see a mix of new
            // and old values until the last line has run.
            this.EnablePftWorkflow = settings.EnablePftWorkflow;
            this.PathToPftSettingsIni = settings.PathToPftSettingsIni;
            this.MaxPasswordInputRepetition = settings.MaxPasswordInputRepetition;
            this.MaxCrcInputRepetition = settings.MaxCrcInputRepetition;
            this.WaitForCrcGenerationSeconds = settings.WaitForCrcGenerationSeconds;
            this.UniqueNumberFormat = settings.UniqueNumberFormat;
            this.UseCopyToCreateNetworkFile = settings.UseCopyToCreateNetworkFile;
            this.ReworkIdentifier = settings.ReworkIdentifier;
        }
        catch (Exception e)
        {
            Logger.Log( LogLevels.Error, e );
        }
    }
}
