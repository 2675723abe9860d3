/*
 * A dialog view model where an operator signs in with a username and password, writes a comment
 * and marks the selected items as acknowledged. Confirming copies each item's acknowledgement data
 * onto the critical events that share its clip id. Cancelling marks those events as not
 * acknowledged. IDataErrorInfo validation of Username, Password and Comment does more than produce
 * messages: it picks the operator used when stamping items and recomputes LoginValid. Opened and
 * Closed keep a counter of how often the dialog is shown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.GUI.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.ViewClient.GUI.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class UserInteractionViewModel : DialogViewModelBase, IDataErrorInfo
    {
        #region [ Properties ]

        /// <summary>
        /// Rows shown in the dialog; OkayValid is set once every one of them is acknowledged.
        /// </summary>
        ObservableCollection<UserInteractionItemViewModel> items;
        public ObservableCollection<UserInteractionItemViewModel> Items
        {
            get => items;
            set { items = value; RaisePropertyChanged(nameof(Items)); }
        }

        /// <summary>
        /// Rows that the add-to-selection command stamps; it does not raise change notification
        /// when replaced.
        /// </summary>
        ObservableCollection<UserInteractionItemViewModel> selectedItems;
        public ObservableCollection<UserInteractionItemViewModel> SelectedItems
        {
            get => selectedItems;
            set { selectedItems = value; }
        }

        /// <summary>
        /// Operator list that username validation searches for a match.
        /// </summary>
        ObservableCollection<OperatorSettingViewModel> operators;
        /// <summary>
        /// Operator chosen by the last successful username validation; its Username is written onto
        /// acknowledged items.
        /// </summary>
        OperatorSettingViewModel selectedOperator;

        string comment;
        public string Comment
        {
            get => comment;
            set { comment = value; RaisePropertyChanged(nameof(Comment)); }
        }

        bool commentValid;
        public bool CommentValid
        {
            get => commentValid;
            set { commentValid = value; RaisePropertyChanged(nameof(CommentValid)); }
        }

        string username;
        public string Username
        {
            get { return username; }
            set { username = value; RaisePropertyChanged(nameof(Username)); }
        }

        string password;
        public string Password
        {
            get { return password; }
            set { password = value; RaisePropertyChanged(nameof(Password)); }
        }

        /// <summary>
        /// Set only by Password validation and cleared whenever a different operator is selected,
        /// so a stored password match cannot carry over to another user.
        /// </summary>
        bool passwordValid;

        bool loginValid;
        public bool LoginValid
        {
            get { return loginValid; }
            set { loginValid = value; RaisePropertyChanged(nameof(LoginValid)); }
        }

        /// <summary>
        /// usernameValid is combined with passwordValid into LoginValid at the end of every
        /// Validate call.
        /// </summary>
        bool usernameValid, properlyClosed;
        /// <summary>
        /// True if user has pressed on AffirmativeButton or on NegativeButton
        /// </summary>
        public bool ProperlyClosed
        {
            get => properlyClosed;
            set => properlyClosed = value;
        }

        /// <summary>
        /// Events updated by Affirmative and Negative; an item can match several events through the
        /// same clip id.
        /// </summary>
        IEnumerable<DORLELIO.Cliptest.Base.DataTypes.CriticalEvent> criticalEvents;
        public IEnumerable<DORLELIO.Cliptest.Base.DataTypes.CriticalEvent> CriticalEvents
        {
            get => criticalEvents;
            set => criticalEvents = value;
        }

        /// <summary>
        /// Raised by AddCommandToSelection; nothing in this class sets it back to false.
        /// </summary>
        bool okayValid;
        public bool OkayValid
        {
            get => okayValid;
            set { okayValid = value; RaisePropertyChanged(nameof(OkayValid)); }
        }

        /// <summary>
        /// The setter returns early on an equal value, so a notification fires only on a real
        /// change.
        /// </summary>
        int count;
        public int Count
        {
            get => count;
            private set { if (value == count) return; count = value; RaisePropertyChanged(nameof(Count)); }
        }

        ICommand addCommandToSelectionButtonCommand;
        public ICommand AddCommandToSelectionButtonCommand
        {
            get => addCommandToSelectionButtonCommand;
            private set => addCommandToSelectionButtonCommand = value;
        }

        ICommand affirmativeButtonCommand;
        public ICommand AffirmativeButtonCommand
        {
            get => affirmativeButtonCommand;
            private set => affirmativeButtonCommand = value;
        }

        ICommand negativeButtonCommand;
        public ICommand NegativeButtonCommand
        {
            get => negativeButtonCommand;
            private set => negativeButtonCommand = value;
        }

        #endregion

        #region [ Method. ]

        bool CanAddCommandToSelection(object b) { return true; }

        /// <summary>
        /// Stamps each selected item with the current time, the shared Comment and the selected
        /// operator's name. It relies on Username having already validated to an Admin or Manual
        /// operator, since it reads selectedOperator directly.
        /// </summary>
        void AddCommandToSelection(object b)
        {
            foreach (var it in SelectedItems)
            {
                it.IsAcknowledged = true;
                it.AckTimestamp = DateTime.Now;
                it.Comment = Comment;
                it.User = selectedOperator.Username;
            }

            // All over an empty Items list is true, so OkayValid would turn true even with nothing
            // acknowledged.
            if (Items.All(it => it.IsAcknowledged))
                OkayValid = true;
        }

        /// <summary>
        /// ProperlyClosed is set before the copy loop, so it stays true even if the loop throws. An
        /// exception is logged and RaiseRequestClose is then skipped, which leaves the dialog open.
        /// </summary>
        void Affirmative(object b)
        {
            try
            {
                ProperlyClosed = true;

                foreach (var item in Items)
                {
                    // Every event whose clip id matches the item takes the item's operator,
                    // comment, flag and timestamp, including items left unacknowledged.
                    foreach(var ce in CriticalEvents.Where(ce => ce.Clip.Id == item.Clip.Id))
                    { 
                        ce.Operator = item.User;
                        ce.Comment = item.Comment;
                        ce.IsAcknowledged = item.IsAcknowledged;
                        ce.AckTimestamp = item.AckTimestamp; 
                    }
                }

                base.Result = DORLELIO.Cliptest.Base.GUI.Enums.DialogResult.OK;
                RaiseRequestClose();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }

        bool CanAffirmative(object b) { return true; }

        /// <summary>
        /// Cancel path: every event matched by clip id is marked not acknowledged and gets the
        /// item's user as operator, whatever the item's own state.
        /// </summary>
        void Negative(object b)
        {
            try
            {
                ProperlyClosed = true;

                foreach (var item in Items)
                {
                    // su quali critical events
                    foreach (var ce in CriticalEvents.Where(ce => ce.Clip.Id == item.Clip.Id))
                    {
                        // An existing comment is kept; only an empty one is replaced, for example
                        // operator "op1" gives "op1" followed by NotAcknowledgedCommentSuffix.
                        ce.IsAcknowledged = false;
                        ce.Operator = item.User;
                        // Se non sono confermati tutti i CriticalEvent, setto il campo "Comment"
                        if (string.IsNullOrEmpty(ce.Comment))
                            ce.Comment = ce.Operator + NotAcknowledgedCommentSuffix;
                    }
                }

                base.Result = DORLELIO.Cliptest.Base.GUI.Enums.DialogResult.Cancel;
                RaiseRequestClose();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }

        bool CanNegative(object b) { return true; }

        /// <summary>
        /// IDataErrorInfo members: the indexer validates one property per call and returns an empty
        /// string when it is valid.
        /// </summary>
        public string Error { get => ErrorMessage; }
        public string this[string columnName] { get => Validate(columnName); }
        /// <summary>
        /// Returns the error text for property b. It updates the validity flags as a side effect,
        /// and exceptions are logged so the caller receives whatever text was set before the
        /// failure.
        /// </summary>
        string Validate(string b)
        {
            string a = string.Empty;

            try
            {
                switch (b)
                {
                    case nameof(Username):
                        // Whitespace-only input counts as empty because the value is trimmed
                        // before the check.
                        if (Username == null || string.IsNullOrEmpty(Username.Trim()))
                        {
                            a = DORLELIO.Cliptest.ViewClient.GUI.Localization.LocalizeManager.Instance.Validation_UserInteraction_UsernameEmpty;
                            usernameValid = false;
                        }
                        else
                        {
                            // Each non-matching operator sets the not-valid error, but the loop
                            // stops at the first match and overwrites it. For list [a, b] and
                            // input "b", the error from a is replaced by b's result.
                            foreach (var op in operators)
                            {
                                if (op.Username.Equals(Username.Trim()))
                                {
                                    if (op.Group == DORLELIO.Cliptest.Base.DataTypes.Enums.OperatorGroups.Admin || op.Group == DORLELIO.Cliptest.Base.DataTypes.Enums.OperatorGroups.Manual)
                                    {
                                        usernameValid = true;
                                        a = String.Empty;
                                        // Switching to another operator invalidates a password
                                        // already accepted for the previous one.
                                        if (selectedOperator != op)
                                            passwordValid = false;
                                        selectedOperator = op;
                                    }
                                    else
                                    {
                                        a = DORLELIO.Cliptest.ViewClient.GUI.Properties.Resources.ErrorUserGroupNotValid;
                                        usernameValid = false;
                                    }
                                    break;
                                }
                                else
                                {
                                    a = DORLELIO.Cliptest.ViewClient.GUI.Properties.Resources.ErrorUserNameNotValid;
                                    usernameValid = false;
                                }

                            }
                        }

                        break;
                    case nameof(Password):
                        // Without a selected operator, a password cannot be checked, so it fails
                        // with the same message as an empty one.
                        if (selectedOperator == null || string.IsNullOrEmpty(Password))
                        {
                            a = DORLELIO.Cliptest.ViewClient.GUI.Properties.Resources.ErrorUserForPasswordNotValid;
                            passwordValid = false;
                            break;
                        }
                        // The stored password is compared with the trimmed input, so surrounding
                        // spaces typed by the user are ignored.
                        if (selectedOperator.Password.Equals(Password.Trim()))
                            passwordValid = true;
                        else
                        {
                            a = DORLELIO.Cliptest.ViewClient.GUI.Properties.Resources.ErrorPasswordNotValid;
                            passwordValid = false;
                        }
                        break;
                    case nameof(Comment):
                        // Only Comment validation writes CommentValid, through its notifying
                        // setter.
                        if (Comment == null || string.IsNullOrEmpty(Comment.Trim()))
                        {
                            a = DORLELIO.Cliptest.ViewClient.GUI.Localization.LocalizeManager.Instance.Validation_UserInteraction_CommentEmpty;
                            CommentValid = false;
                        }
                        else CommentValid = true;
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }

            // Recomputed after any property is validated, so validating Comment also refreshes
            // LoginValid from the stored flags.
            LoginValid = passwordValid && usernameValid;

            return a;

        }

        /// <summary>
        /// Opened and Closed are meant to be called in pairs; Count goes up on each open and down
        /// on each close.
        /// </summary>
        public void Opened()
        {
            Count++;
        }

        public void Closed()
        {
            Count--;
        }
        #endregion
    }
}
