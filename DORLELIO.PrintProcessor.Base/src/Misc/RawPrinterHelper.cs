/*
 * Sends printer command text as raw bytes, either over a TCP socket or as a RAW job through the
 * Windows spooler API. The three-argument Print chooses the route by platform. Outside Windows NT
 * it falls through to the socket overload, with the port from Configuration. On Windows it opens
 * the printer, then starts the document and the page, writes the bytes and ends the page and the
 * document, and it closes the handle in a finally.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using DORLELIO.PrintProcessor.Base.Misc.Settings;

namespace DORLELIO.PrintProcessor.Base.Misc.Helper
{
    /// <summary>
    /// Sends printer commands (ZPL) unchanged: to a printer's raw IP port, or through the Windows spooler. Where there
    /// is no Windows spooler (Mono), the printer name is taken as the address of a network printer on RawIpPort.
    /// </summary>
    public static class RawPrinterHelper
    {
        /// <summary>
        /// Gives the names of the printers installed on this machine, as PrinterSettings reports
        /// them.
        /// </summary>
        public static List<string> GetPrinter()
        {
            return PrinterSettings.InstalledPrinters.Cast<string>().ToList();
        }

        public static void Print(string printerAddress, int port, string sequence)
        {
            // The connection is opened, written to and closed in one call; nothing is read back
            // from the printer.
            using (var client = new TcpClient(printerAddress, port))
            using (NetworkStream stream = client.GetStream())
            {
                // Text goes out as UTF-8, so any character beyond ASCII takes two to four bytes.
                byte[] bytes = Encoding.UTF8.GetBytes(sequence);
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        public static void Print(string printerName, string document, string documentName)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                // Here printerName is taken as the host to connect to, with RawIpPort (9100 unless
                // configured).
                Print(printerName, Configuration.RawIpPort, document);
                return;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(document);
            // SetLastError on the imports lets Marshal.GetLastWin32Error return the spooler's
            // error code for the exception.
            if (!OpenPrinter(printerName, out IntPtr printer, IntPtr.Zero))
                throw new Win32Exception(Marshal.GetLastWin32Error());
            try
            {
                var docInfo = new DocInfo { DocName = documentName ?? "Label", DataType = "RAW" };
                // The || chain stops at the first call that fails, so later steps are skipped. A
                // write that reports fewer bytes than were sent also throws.
                if (!StartDocPrinter(printer, 1, docInfo) || !StartPagePrinter(printer)
                    || !WritePrinter(printer, bytes, bytes.Length, out int written) || written != bytes.Length)
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                EndPagePrinter(printer);
                EndDocPrinter(printer);
            }
            finally
            {
                // Runs whether or not a step above threw, and releases the handle that OpenPrinter
                // gave.
                ClosePrinter(printer);
            }
        }

        /// <summary>
        /// Its fields are laid out in order, like the Win32 DOC_INFO_1 structure that level 1 of
        /// StartDocPrinter expects. OutputFile left null sends the job to the printer, and DataType
        /// RAW passes the bytes on without rendering.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class DocInfo
        {
            public string DocName;
            public string OutputFile;
            public string DataType;
        }

        /// <summary>
        /// The W entry points take UTF-16 strings, which matches CharSet.Unicode on these imports
        /// and on DocInfo.
        /// </summary>
        [DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true, EntryPoint = "OpenPrinterW")]
        private static extern bool OpenPrinter(string printerName, out IntPtr printer, IntPtr defaults);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool ClosePrinter(IntPtr printer);

        [DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true, EntryPoint = "StartDocPrinterW")]
        private static extern bool StartDocPrinter(IntPtr printer, int level, [In] DocInfo docInfo);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool EndDocPrinter(IntPtr printer);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool StartPagePrinter(IntPtr printer);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool EndPagePrinter(IntPtr printer);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool WritePrinter(IntPtr printer, byte[] bytes, int count, out int written);
    }
}
