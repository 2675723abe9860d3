/*
 * Holds the state of a login dialog (username, password, title, minimum operator group and calling
 * view), and each property raises a change notification only when its value actually changes.
 * Validation goes through the IDataErrorInfo indexer to GetValidationError, which returns the
 * message and also sets UsernameIsValid and PasswordInputIsValid. The flags change only when the
 * indexer is queried, and the affirmative command can execute only while both are true. Either
 * command stores a DialogResult and then asks to close, while Opened and Closed keep a running
 * open count.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.ViewClient.GUI.Localization;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

public partial class LoginDialogViewModel: DialogViewModelBase, IDataErrorInfo
{
    /// <summary>
    /// Username input property.
    /// </summary>
    private string _username;

    public string Username
    {
        [DebuggerStepThrough]
        get => _username;
        [DebuggerStepThrough]
        set
        {
            // Equal values return early, so assigning the same text again raises no
            // PropertyChanged event.
            if(value == _username)
                return;

            _username = value;

            RaisePropertyChanged(nameof(Username));
        }
    }
    
    /// <summary>
    /// Dialog title.
    /// </summary>
    private string _title;

    public string Title
    {
        [DebuggerStepThrough]
        get => _title;
        [DebuggerStepThrough]
        set
        {
            if(value == _title)
                return;

            _title = value;
            
            RaisePropertyChanged(nameof(Title));
        }
    }
    
    /// <summary>
    /// Indicator whether the username input is valid.
    /// </summary>
    private bool _usernameIsValid;

    public bool UsernameIsValid
    {
        [DebuggerStepThrough]
        get => _usernameIsValid;
        [DebuggerStepThrough]
        set
        {
            if(value == _usernameIsValid)
                return;

            _usernameIsValid = value;
            
            RaisePropertyChanged(nameof(UsernameIsValid));
        }
    }
    
    /// <summary>
    /// Password input property.
    /// </summary>
    private string _passwordInput;

    public string PasswordInput
    {
        [DebuggerStepThrough]
        get => _passwordInput;
        [DebuggerStepThrough]
        set
        {
            if(value == _passwordInput)
                return;

            _passwordInput = value;

            RaisePropertyChanged(nameof(PasswordInput));
            // PasswordInputIsValid is announced as well, though its stored flag is changed only by
            // GetValidationError, not by this setter.
            RaisePropertyChanged(nameof(PasswordInputIsValid));
        }
    }
    
    /// <summary>
    /// Indicator whether the password input is valid.
    /// </summary>
    private bool _passwordInputIsValid;

    public bool PasswordInputIsValid
    {
        [DebuggerStepThrough]
        get => _passwordInputIsValid;
        [DebuggerStepThrough]
        set
        {
            if(value == _passwordInputIsValid)
                return;

            _passwordInputIsValid = value;
            
            RaisePropertyChanged(nameof(PasswordInputIsValid));
        }
    }
    
    /// <summary>
    /// The minimum group level required to log in with the input.
    /// </summary>
    private OperatorGroups _minimumGroupLevel;

    public OperatorGroups MinimumGroupLevel
    {
        [DebuggerStepThrough]
        get => _minimumGroupLevel;
        [DebuggerStepThrough]
        set
        {
            if(value == _minimumGroupLevel)

                return;

            _minimumGroupLevel = value;
            
            RaisePropertyChanged(nameof(MinimumGroupLevel));
        }
    }
    
    /// <summary>
    /// The view type that calls this dialog.
    /// </summary>
    private LoginDialogSources _source;

    public LoginDialogSources Source
    {
        [DebuggerStepThrough]
        get => _source;
        [DebuggerStepThrough]
        set
        {
            if(value == _source)
                return;

            _source = value;

            RaisePropertyChanged(nameof(Source));
        }
    }
    
    /// <summary>
    /// Always empty: the object as a whole never reports an error, and only the per-property
    /// messages come from the indexer.
    /// </summary>
    public string Error
    {
        get
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Each query re-runs validation for the named property, so reading a message also updates the
    /// validity flags that CanExecuteAffirmativeButtonCommand reads.
    /// </summary>
    public string this[string columnName]
    {
        get
        {
            return GetValidationError(columnName);
        }
    }
    
    /// <summary>
    /// Dialog open count.
    /// </summary>
    private int _count;

    public int Count
    {
        [DebuggerStepThrough]
        get => _count;
        // Private, so only Opened and Closed change the count.
        [DebuggerStepThrough]
        private set
        {
            if(value == _count)

                return;

            _count = value;
            
            RaisePropertyChanged(nameof(Count));
        }
    }
    
    /// <summary>
    /// The confirmation button command.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ICommand _affirmativeButtonCommand;
    public ICommand AffirmativeButtonCommand
    {
        [DebuggerStepThrough]
        get => _affirmativeButtonCommand;
        [DebuggerStepThrough]
        private set => _affirmativeButtonCommand = value;
    }
    private void ExecuteAffirmativeButtonCommand(object parameter)
    {
        // The result is set before the close request is raised, so whatever handles that request
        // already sees Yes.
        Result = DialogResult.Yes;

        RaiseRequestClose();
    }
    private bool CanExecuteAffirmativeButtonCommand(object parameter)
    {
        // Both flags start false and are set only by GetValidationError, so the command stays
        // unavailable until Username and PasswordInput have each been validated at least once.
        return UsernameIsValid && PasswordInputIsValid;
    }

    /// <summary>
    /// The cancel button command.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ICommand _negativeButtonCommand;
    public ICommand NegativeButtonCommand
    {
        [DebuggerStepThrough]
        get => _negativeButtonCommand;
        [DebuggerStepThrough]
        private set => _negativeButtonCommand = value;
    }
    private void ExecuteNegativeButtonCommand(object parameter)
    {
        // The result is set before closing, so a handler of the close request sees No.
        Result = DialogResult.No;

       RaiseRequestClose();
    }
    private bool CanExecuteNegativeButtonCommand(object parameter)
    {
        // Cancelling is always allowed, whatever the input.
        return true;
    }

    private string GetValidationError(string propertyName)
    {
        var result = string.Empty;

        // Names not handled below return the empty string and leave both flags as they were.
        switch (propertyName)
        {
            case nameof(Username):
                
                // A null name, or one of only whitespace such as three spaces, trims to empty and
                // fails, while "admin" passes and sets the flag to true.
                if (Username is null || string.IsNullOrEmpty(Username.Trim()))
                {
                    result = LocalizeManager.Instance.Validation_Login_UsernameEmpty;
                    
                    UsernameIsValid = false;

                    break;
                }

                UsernameIsValid = true;
                
                break;
            
            case nameof(PasswordInput):
                
                // Any password, including null or empty, marks the input valid and yields no
                // message.
                PasswordInputIsValid = true;

                break;
        }

        return result;
    }

    /// <summary>
    /// Call this method when the dialog opens.
    /// </summary>
    public void Opened()
    {
        // Opened and Closed are meant to be called in pairs: two opens and one close leave Count
        // at 1.
        Count++;
    }
    
    /// <summary>
    /// Call this method when the dialog closes.
    /// </summary>
    public void Closed()
    {
        Count--;
    }
}
