/*
 * Carries an error to event subscribers as a message, an exception, or both; whichever constructor
 * is used, the property it does not set stays null.
 */
using System;

namespace DORLELIO.Library.WPF.Localization.EventArgs
{
    public class ErrorOccurredEventArgs : System.EventArgs
    {
        public Exception Exception { get; set; }
        public string ErrorMessage { get; set; }

        public ErrorOccurredEventArgs(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public ErrorOccurredEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public ErrorOccurredEventArgs(string errorMessage, Exception exception)
        {
            ErrorMessage = errorMessage;
            Exception = exception;
        }
    }
}
