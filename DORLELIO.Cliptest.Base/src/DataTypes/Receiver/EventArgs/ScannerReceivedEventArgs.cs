/*
 * Event arguments carrying one ScannerMessage in a settable Data property, null until assigned.
 */
using DORLELIO.Cliptest.Base.DataTypes;
namespace DORLELIO.Cliptest.Base.Events
{
    public class ScannerReceivedEventArgs : System.EventArgs
    {
        private ScannerMessage _data;

        public ScannerMessage Data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
}
