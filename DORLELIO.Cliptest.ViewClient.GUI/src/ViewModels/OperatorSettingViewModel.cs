/*
 * Holds one operator's editable settings (username, password, group and scan-login flag) for a
 * settings view, raising a change notification whenever a property changes. Update copies values
 * in from an Operator and decrypts the password on the way. Save builds a new Operator from the
 * current values and encrypts the password on the way out, so a load, edit and save cycle keeps
 * the password in plain form only inside this view model.
 */
namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

using Base.DataTypes.Enums;
using Base.ClientSettings;
using Base.GUI.ViewModels;
using Base.Misc;

public partial class OperatorSettingViewModel : ViewModelBase
{
    private string username;

    public string Username
    {
        get
        {
            return this.username;
        }

        set
        {
            // Assigning the value already held returns early, so no PropertyChanged event fires
            // and bound views are not refreshed for a no-op.
            if (value == this.username)
            {
                return;
            }

            this.username = value;
            this.RaisePropertyChanged(nameof(this.Username));
        }
    }

    private string password;

    public string Password
    {
        get
        {
            return this.password;
        }

        set
        {
            if (value == this.password)
            {
                return;
            }

            this.password = value;
            this.RaisePropertyChanged(nameof(this.Password));
        }
    }

    private OperatorGroups group;

    public OperatorGroups Group
    {
        get
        {
            return this.group;
        }

        set
        {
            if (value == this.group)
            {
                return;
            }

            this.group = value;
            this.RaisePropertyChanged(nameof(this.Group));
        }
    }

    private bool canLoginByScan;

    public bool CanLoginByScan
    {
        get
        {
            return this.canLoginByScan;
        }

        set
        {
            if (value == this.canLoginByScan)
            {
                return;
            }

            this.canLoginByScan = value;
            this.RaisePropertyChanged(nameof(this.CanLoginByScan));
        }
    }

    /// <summary>
    /// Creates a fresh Operator on each call rather than changing one passed to Update.
    /// </summary>
    public Operator Save()
    {
        var operatorSettings = new Operator
        {
            Username = this.Username,
            Password = this.Password.Encrypt(),
            Group = this.Group,
            CanLoginByScan = this.CanLoginByScan,
        };

        return operatorSettings;
    }

    /// <summary>
    /// Each value goes through its property setter, so every field that differs raises its own
    /// PropertyChanged.
    /// </summary>
    public void Update(Operator operatorSettings)
    {
        this.Username = operatorSettings.Username;
        this.Password = operatorSettings.Password.Decrypt();
        this.Group = operatorSettings.Group;
        this.CanLoginByScan = operatorSettings.CanLoginByScan;
    }
}
