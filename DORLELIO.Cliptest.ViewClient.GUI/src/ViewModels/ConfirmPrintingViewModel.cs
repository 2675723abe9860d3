/*
 * A dialog view model that confirms a printed barcode by comparing scanned or typed input with an
 * expected CheckValue. Text builds up in InputValue until it ends with a configured line
 * terminator. The terminator is then stripped, and the text is decoded as an RS232 scanner message
 * or, failing that, compared as plain text. A match closes the dialog with a positive result and
 * detaches OnDataReceived from Communication.ResponseReceived, while a mismatch sets Error.
 * Reprint requests go through Communication and block both commands until OnDataReceived sees the
 * matching PrintConfirmBarcode response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.GUI.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.DataAccess;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class ConfirmPrintingViewModel : DialogViewModelBase
    {
        private string                                   d_Title;
        private string                                   d_CheckValue;
        private bool                                     d_ReprintInProgress;
        private Guid                                     d_PrintoutId;
        private string                                   d_InputValue;
        /// <summary>
        /// Suffixes that mark a complete input. The InputValue setter tests them with EndsWith in
        /// enumeration order.
        /// </summary>
        private readonly IEnumerable<string>             d_LineTerminators;
        private readonly ScannerMessageConfiguration     d_Config;
        private readonly ScannerSettingViewModel         d_Setting;
        private string                                   d_Error;
        private bool                                     d_AuthorizedReprintOnly;
        private bool                                     d_CancelEnabled;
        private bool                                     d_ReprintEnabled;
        /// <summary>
        /// Raised by Opened and lowered by Closed, so it counts how many times the dialog is
        /// currently open.
        /// </summary>
        private int                                      d_Count;

        public string Title
        {
            get => d_Title;
            set
            {
                d_Title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }

        public string CheckValue
        {
            get => d_CheckValue;
            set
            {
                d_CheckValue = value;
                RaisePropertyChanged(nameof(CheckValue));
            }
        }

        public bool ReprintInProgress
        {
            get => d_ReprintInProgress;
            set
            {
                d_ReprintInProgress = value;
                RaisePropertyChanged(nameof(ReprintInProgress));
            }
        }

        public Guid PrintoutId
        {
            get => d_PrintoutId;
            set
            {
                d_PrintoutId = value;
                RaisePropertyChanged(nameof(PrintoutId));
            }
        }

        public string InputValue
        {
            get => d_InputValue;
            set
            {
                // While no terminator ends the value, the text is only stored and the dialog stays
                // open. A change is raised only when the text differs from the stored value.
                if (!d_LineTerminators.Any(value.EndsWith))
                {
                    if (value != d_InputValue)
                    {
                        d_InputValue = value;
                        RaisePropertyChanged(nameof(InputValue));
                    }

                    return;
                }

                // The first matching terminator wins. For example, with "\r\n" listed first,
                // "A12\r\n" yields "A12\r\n" as the terminator.
                var lineTerminator = d_LineTerminators.FirstOrDefault(value.EndsWith);

                if (lineTerminator is null)
                {
                    return;
                }

                // Replace removes every occurrence of the terminator, not only the trailing one.
                // When decoding succeeds, the decoded message.Data is compared instead of the raw
                // text.
                if (RS232Scanner.TryDecodeMessage(value.Replace(lineTerminator, string.Empty), d_Config, d_Setting.AddressStampingLength, out var message))
                {
                    // A scanner Request message acts as a cancel when cancelling is allowed. It
                    // closes negatively and returns before the input is cleared.
                    if (CancelEnabled && message.MessageType == ScannerMessageType.Request)
                    {
                        Result = DialogResult.Negative;
                        Communication.ResponseReceived -= OnDataReceived;
                        RaiseRequestClose();
                        return;
                    }
                    else if (!CheckValue.Equals(message.Data))
                    {
                        // The dialog stays open, so the operator can scan again after reading
                        // which value was expected.
                        Error = $@"Found characters: {message.Data}. Expected Value: {CheckValue}.";
                    }
                    else
                    {
                        Error = string.Empty;
                        Result = DialogResult.Positive;
                        Communication.ResponseReceived -= OnDataReceived;
                        RaiseRequestClose();
                    }
                }
                else if (CheckValue.Equals(value.Replace(lineTerminator, string.Empty)))
                {
                    Error = string.Empty;
                    Result = DialogResult.Positive;
                    Communication.ResponseReceived -= OnDataReceived;
                    RaiseRequestClose();
                }
                else
                {
                    Error = $@"Found characters: {value.Replace(lineTerminator, string.Empty)}. Expected Value: {CheckValue}.";
                }

                // After every terminated input except the cancel path, the field is reset so the
                // next scan starts empty.
                d_InputValue = string.Empty;
                RaisePropertyChanged(nameof(InputValue));
            }
        }

        public bool AuthorizedReprintOnly
        {
            get => d_AuthorizedReprintOnly;
            set
            {
                d_AuthorizedReprintOnly = value;
                RaisePropertyChanged(nameof(AuthorizedReprintOnly));
            }
        }

        public bool CancelEnabled
        {
            get => d_CancelEnabled;
            set
            {
                d_CancelEnabled = value;
                RaisePropertyChanged(nameof(CancelEnabled));
            }
        }

        public bool ReprintEnabled
        {
            get => d_ReprintEnabled;
            set
            {
                d_ReprintEnabled = value;
                RaisePropertyChanged(nameof(ReprintEnabled));
            }
        }

        public int Count
        {
            get => d_Count;
            // Assigning the current value is ignored, so no change notification is raised.
            private set
            {
                if (value == d_Count)
                {
                    return;
                }

                d_Count = value;
                RaisePropertyChanged(nameof(Count));
            }
        }

        public ICommand ReprintButtonCommand { get; private set; }

        /// <summary>
        /// The message carries the current InputValue, which at this point holds only unterminated
        /// text.
        /// </summary>
        private void ExecuteReprint(object parameter)
        {
            // Both CanExecute methods return false while this flag is set. OnDataReceived clears
            // it when the response arrives.
            ReprintInProgress = true;
            Communication.Reprint(ProcessActions.PrintConfirmBarcode, new ConfirmPrintingMessage(CheckValue, InputValue, PrintoutId, AuthorizedReprintOnly, CancelEnabled));
        }

        private bool CanExecuteReprint(object parameter)
        {
            return !ReprintInProgress && ReprintEnabled;
        }

        public ICommand NegativeButtonCommand { get; private set; }

        private void ExecuteNegative(object parameter)
        {
            Result = DialogResult.Negative;
            Communication.ResponseReceived -= OnDataReceived;
            RaiseRequestClose();
        }

        /// <summary>
        /// Uses the same condition as reprint, so the negative button is available only while
        /// reprinting is enabled and idle.
        /// </summary>
        private bool CanExecuteNegative(object parameter)
        {
            return !ReprintInProgress && ReprintEnabled;
        }

        public string Error
        {
            get => d_Error;
            set
            {
                d_Error = value;
                RaisePropertyChanged(nameof(Error));
            }
        }

        private void OnDataReceived(object sender, DataExchangeEventArgs e)
        {
            // Responses for other process actions leave ReprintInProgress and Error untouched.
            var isOtherAction = e.DataContainer.ProcessAction != ProcessActions.PrintConfirmBarcode;

            if (isOtherAction)
            {
                return;
            }

            ReprintInProgress = false;
            // A non-Ok result shows the server's message, and an Ok result clears any earlier
            // error.
            Error = e.DataContainer.Result.Code != ResultCode.Ok
                            ? e.DataContainer.Result.Message
                            : string.Empty;
        }

        public void Opened()
        {
            Count++;
        }

        public void Closed()
        {
            Count--;
        }

        /// <summary>
        /// Without the authorization restriction, reprint is enabled for any user, including a null
        /// group. With it, only Operators or Admins enable it, and a null group disables it.
        /// </summary>
        public void HandleUserChanged(OperatorGroups? group)
        {
            if (!AuthorizedReprintOnly)
            {
                ReprintEnabled = true;
                return;
            }
            ReprintEnabled = group is (OperatorGroups.Operators or OperatorGroups.Admins);
        }
    }
}
