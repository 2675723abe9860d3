/*
 * Reads barcode text from a serial port set up by the scanner setting, cuts it into messages at
 * the setting's escape sequence and raises each decoded message as DataReceived. Connect opens the
 * port and hooks the receive handler. Received text collects in a buffer that the handler's calls
 * share until a delimiter arrives. Disconnect closes the port and drops any partial text, and
 * Dispose also releases the port. ScannerSetting turns its stored list of character codes into the
 * delimiter string.
 */
using System;
using System.IO.Ports;
using System.Linq;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Base.ClientSettings
{
    /// <summary>The scanner's escape sequence is kept as its character codes, e.g. "13,10" for CR LF.</summary>
    public partial class ScannerSetting
    {
        [Setting]
        public string EscapeSequence { get; set; }
        [Setting]
        public bool IsEnabled { get; set; }

        /// <summary>
        /// "13,10" splits into "13" and "10" and yields CR LF; empty entries such as in "13,,10"
        /// are skipped; null or empty yields an empty string; a non-numeric entry makes int.Parse
        /// throw.
        /// </summary>
        public string GetEscapeSequenceASCII() =>
            new string((EscapeSequence ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(code => (char)int.Parse(code)).ToArray());
    }
}

namespace DORLELIO.Cliptest.Base.DataTypes.Receiver
{
    /// <summary>A barcode scanner on a serial port: each text up to the escape sequence is decoded into a scanner message.</summary>
    public partial class RS232Scanner : IDisposable
    {
        private readonly ScannerSetting _setting;
        private readonly ScannerMessageConfiguration _configuration;
        private SerialPort _port;
        /// <summary>
        /// Text received but not yet ended by a delimiter, carried from one DataReceived callback
        /// to the next.
        /// </summary>
        private string _buffer = string.Empty;

        public RS232Scanner(ScannerSetting setting, ScannerMessageConfiguration configuration)
        {
            _setting = setting;
            _configuration = configuration;
        }

        /// <summary>
        /// False before Connect, after Disconnect, and when Open threw, since the port then exists
        /// but is not open.
        /// </summary>
        public bool IsConnected => _port?.IsOpen ?? false;

        public event EventHandler<ScannerReceivedEventArgs> DataReceived;

        public void Connect()
        {
            // Any failure while building or opening the port is logged, not thrown, so callers
            // check IsConnected; the casts map the setting's values onto the System.IO.Ports enums
            // by number.
            try
            {
                var comPort = _setting.ComPort;
                _port = new SerialPort(comPort.PortName, (int)comPort.BaudRate, (System.IO.Ports.Parity)comPort.Parity, (int)comPort.DataBits, (System.IO.Ports.StopBits)comPort.StopBits);
                _port.DataReceived += Port_DataReceived;
                _port.Open();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex.Message, ex);
            }
        }

        public void Disconnect()
        {
            _port?.Close();
            // Without this, a half-received scan would be glued in front of the first scan after
            // reconnecting.
            _buffer = string.Empty;
        }

        /// <summary>
        /// SerialPort raises this on a secondary thread, so DataReceived subscribers run there too.
        /// </summary>
        private void Port_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            _buffer += _port.ReadExisting();
            var delimiter = _setting.GetEscapeSequenceASCII();
            // With no escape sequence set, the platform newline (CR LF on Windows) ends a message.
            if (delimiter.Length == 0) delimiter = Environment.NewLine;
            int index;
            // Buffer "AB\r\nCD\r\nE" with delimiter CR LF raises "AB", then "CD"; "E" stays
            // buffered for the next callback.
            while ((index = _buffer.IndexOf(delimiter, StringComparison.Ordinal)) >= 0)
            {
                var message = _buffer.Substring(0, index);
                _buffer = _buffer.Substring(index + delimiter.Length);
                // Two delimiters in a row give an empty message, which is dropped rather than
                // decoded.
                if (message.Length > 0)
                    DataReceived?.Invoke(this, new ScannerReceivedEventArgs { Data = ProtocolDecoder.ScannerDecoder.DecodeMessage(message, _configuration, _setting.AddressStampingLength) });
            }
        }

        public void Dispose()
        {
            Disconnect();
            _port?.Dispose();
            // Clearing the field makes IsConnected false after disposal.
            _port = null;
        }
    }
}
