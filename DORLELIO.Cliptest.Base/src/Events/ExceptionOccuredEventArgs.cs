// Written for the build (missing from the first commit): a failed request of the SignalR client (011), from the GUIs' handlers.
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Base.Events
{
    public class ExceptionOccuredEventArgs : EventArgs
    {
        public Exception Exception { get; }
        public ProcessActions ProcessAction { get; }

        public ExceptionOccuredEventArgs(Exception exception, ProcessActions processAction)
        {
            Exception = exception;
            ProcessAction = processAction;
        }
    }
}
