/*
 * Builds and sends a ZPL print job for an RFID label. PrintLabel can read EPC settings from an XML
 * config file beside the label template, and can render "_epc" and "_um" variants of the label to
 * text to get raw EPC and user memory data. It then renders the original label to ZPL. The RFID
 * data is padded and turned into hex, wrapped in tag-type, write and lock commands, and inserted
 * just before the first ^XZ of the rendered ZPL, which is sent to the printer raw. Values produced
 * along the way accumulate in Report, which Dispose clears and sets to null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Linq;
using System.IO;
using System.Linq;
using System.Reflection.Emit;
using System.Runtime.Remoting;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Serialization;
using DORLELIO.PrintProcessor.Base.DataTypes.Entities;
using DORLELIO.PrintProcessor.Base.DataTypes.Enums;
using DORLELIO.PrintProcessor.Base.Misc;
using DORLELIO.PrintProcessor.Base.Misc.Helper;

namespace DORLELIO.PrintProcessor.Service.Misc
{
    /// <summary>
    /// Can be used to generate TFormer labels with Rfid commands.
    /// </summary>
    public class RfidHelper : IDisposable
    {
        /// <summary>
        /// Appended to the label's base name to locate its RFID config, so label "Box.ttf" is
        /// paired with "Box.config" in the template folder.
        /// </summary>
        private const string RfidConfigExtension = ".config";

        /// <summary>
        ///     The report entries which are collected during the print process.
        /// </summary>
        public List<ReportContentEntity> Report = new List<ReportContentEntity>();



        /// <param name="printData">The label to be printed, presumably containing TIDs, EPCs, or user memory data.</param>
        public void PrintLabel(PrintData printData)
        {
            // The original name is kept because the EPC and user memory steps overwrite
            // printData.LabelName, and it is restored before the final print job.
            string labelName = printData.LabelName;
            string labelExtension = Path.GetExtension(printData.LabelName);

            Logger.Log(LogLevels.Trace, "Start of RFID Preparation");

            // With this setting on, EPC data always comes from the "_epc" label and user memory
            // generation from file is switched off, whatever the incoming data requested.
            if (Settings.Configuration.RfidGenerateFromFile)
            {
                if (printData.RfidDataAsObject == null) {
                    printData.RfidDataAsObject = new RfidData();
                }
                printData.RfidDataAsObject.EpcMem.EpcMemoryRawData.GenerateFromFile = true;
                printData.RfidDataAsObject.UserMemoryRawData.GenerateFromFile = false;
            }

            // Only the base name of the label is used, so any folder part or extension in
            // LabelName is dropped before the ".config" suffix is added.
            string rfidConfigFile = Path.Combine(Settings.Configuration.PrintProcessorTemplatePath,
                Path.GetFileNameWithoutExtension(labelName) + RfidConfigExtension);

            Logger.Log(LogLevels.Trace, $"Config file: [{rfidConfigFile}]");

            // A missing config file is not an error; printing carries on with whatever EPC flags
            // the incoming data already holds.
            if (File.Exists(rfidConfigFile))
            {
                try
                {
                    XmlSerializer rfidSerializer = new XmlSerializer(typeof(RfidConfig));
                    // Any exception from reading or deserialising the config, or from copying its
                    // values, is caught below and only logged, so the label still prints without
                    // these settings.
                    RfidConfig rfidConfig = (RfidConfig) rfidSerializer.Deserialize(new StreamReader(rfidConfigFile));
                    // The deserialised config is serialised back to XML only at Debug or lower
                    // priority, so its full content appears in the log.
                    if (Settings.Configuration.NLogLogPriority <= LogLevels.Debug)
                    {
                        using (StringWriter stringWriter = new StringWriter())
                        {
                            rfidSerializer.Serialize(stringWriter, rfidConfig);
                            Logger.Log(LogLevels.Debug, stringWriter.ToString());
                        }
                    }

                    // These values later drive encoding and commands: Permalock selects "P" in the
                    // lock command, EndOfTransmission appends "!" before encoding, PaddingOfData
                    // picks the padding mode, and the PC values fill the EPC header bits.
                    printData.RfidDataAsObject.EpcMem.EpcMemoryRawData.Permalock = rfidConfig.Epc.Permalock;
                    printData.RfidDataAsObject.EpcMem.EpcMemoryRawData.EndOfTransmission = rfidConfig.Epc.EndOfTransmission;
                    printData.RfidDataAsObject.EpcMem.EpcMemoryRawData.PaddingOfData = rfidConfig.Epc.PaddingWithZeroes;
                    printData.RfidDataAsObject.EpcMem.EpcMemoryRawData.Pc.Xpc = rfidConfig.Epc.Pc.Xpc;
                    printData.RfidDataAsObject.EpcMem.EpcMemoryRawData.Pc.T = rfidConfig.Epc.Pc.T;
                    printData.RfidDataAsObject.EpcMem.EpcMemoryRawData.Pc.AfiString = rfidConfig.Epc.Pc.AfiString;
                }
                catch (Exception e)
                {
                    Logger.Log(LogLevels.Error, $"Error during serialisation of [{rfidConfigFile}]", e);
                }
            }
            else
            {
                Logger.Log(LogLevels.Info, $"The file [{rfidConfigFile}] does not exists and will not use for RFID generation");
            }

            //Reset the file name for protocol Epc and UM if the TTF file needs to read to write in the tag.
            if (printData.RfidDataAsObject?.EpcMem?.EpcMemoryRawData?.GenerateFromFile == true)
            {
                // For label "Box.ttf" this becomes "Box_epc.ttf", and the PrintJob below renders
                // that variant instead of the printable label.
                printData.LabelName = Path.GetFileNameWithoutExtension(labelName) + "_epc" + labelExtension;

                // When LabelFullName is null for the renamed label, the whole print is aborted
                // with ArgumentNullException before any printer command is produced.
                if (printData.LabelFullName != null)
                {
                    using (PrintJob printJob = new PrintJob(printData))
                    {
                        // The text rendering of the "_epc" label becomes the raw EPC string, which
                        // GenerateEpcMemoryCommands later encodes to hex.
                        printData.RfidDataAsObject.EpcMem.EpcMemoryRawData.RawData = printJob.GetTxtString();
                        Report.Add(new ReportContentEntity(null, "EPC", printData.RfidDataAsObject.EpcMem.EpcMemoryRawData.RawData));

                        if (Settings.Configuration.NLogLogPriority <= LogLevels.Debug)
                        {
                            // At Debug or lower priority the rendered helper label is also written
                            // to disk as a PDF.
                            printJob.SavePdfDocumentToDisk();
                        }
                        Logger.Log(LogLevels.Info, "EPC Memory data based on label [" + printData.LabelName + "] is generated and contains the following content [" + printData.RfidDataAsObject.EpcMem.EpcMemoryRawData.RawData + "]");
                    }
                }
                else
                {
                    Logger.Log(LogLevels.Error, $"Cannot find the Label [{printData.LabelName}] for generating the epc data. The printing for the label will stopped");
                    throw new ArgumentNullException($"Cannot find the Label [{printData.LabelName}] for generating the epc data. The printing for the label will stopped");
                }
            }
            else
            {
                Logger.Log(LogLevels.Info,"EPC Memory should ne be generated by a ttf file.");
            }

            if (printData.RfidDataAsObject?.UserMemoryRawData?.GenerateFromFile == true)
            {
                // For label "Box.ttf" this becomes "Box_um.ttf"; the user memory text is taken
                // from that variant the same way as the EPC text.
                printData.LabelName = Path.GetFileNameWithoutExtension(labelName) + "_um" + labelExtension;
                if (printData.LabelFullName != null)
                {
                    using (PrintJob printJob = new PrintJob(printData))
                    {
                        printData.RfidDataAsObject.UserMemoryRawData.RawData = printJob.GetTxtString();
                        Report.Add(new ReportContentEntity(null, "UM", printData.RfidDataAsObject.UserMemoryRawData.RawData));

                        //Set UM bit in PC bits
                        if (printData.RfidDataAsObject?.EpcMem?.EpcMemoryRawData?.Pc != null)
                        {
                            // Setting Um makes GenerateEpcMemoryCommands set header bit 5, but
                            // only when a PC header is written at all, that is when
                            // UseProtocolControl is true.
                            printData.RfidDataAsObject.EpcMem.EpcMemoryRawData.Pc.Um = true;
                        }

                        if (Settings.Configuration.NLogLogPriority <= LogLevels.Debug)
                        {
                            printJob.SavePdfDocumentToDisk();
                        }

                        Logger.Log(LogLevels.Info, "UserMemory data based on label [" + printData.LabelName + "] is generated and contains the following content [" + printData.RfidDataAsObject.UserMemoryRawData.RawData + "]");
                    }
                }
                else
                {
                    Logger.Log(LogLevels.Error, $"Cannot find the Label [{printData.LabelName}] for generating the epc data. The printing for the label will stopped");
                    throw new ArgumentNullException($"Cannot find the Label [{printData.LabelName}] for generating the epc data. The printing for the label will stopped");
                }
            }
            else
            {
                Logger.Log(LogLevels.Info, "User Memory should ne be generated by a ttf file.");
            }

            // Restoring the name is required; otherwise the final job would render the last "_epc"
            // or "_um" variant instead of the printable label.
            printData.LabelName = labelName;
            using (PrintJob printJob = new PrintJob(printData))
            {
                try
                {
                    // The label's printer commands come back as binary ZPL; the RFID commands are
                    // spliced into this stream rather than printed separately.
                    Binary binary = printJob.GetZplMemoryStream();
                    if (binary == null)
                    {
                        Logger.Log(LogLevels.Error, "TFormer could not generate printer commands");
                        throw new ArgumentNullException("TFormer could not generate printer commands");
                    }

                    // With no RFID data object this returns an empty string rather than null, so
                    // the label is still printed without RFID commands.
                    var rfidPrinterCommands = GenerateClass1Gen2RfidZplPrinterCommands(printData);
                    if (rfidPrinterCommands == null)
                    {
                        Logger.Log(LogLevels.Error, $"Rfid commands for label {printData.LabelFullName} could not be generated.");
                        throw new ArgumentNullException($"Rfid commands for label {printData.LabelFullName} could not be generated.");
                    }

                    var zplSequenceToPrint = InsertRfidCommandsIntoTFormerZplMemoryStream(rfidPrinterCommands, binary);
                    if (zplSequenceToPrint == null)
                    {
                        Logger.Log(LogLevels.Error, $"Zpl command sequence for label {printData.LabelFullName} could not be generated.");
                        throw new ArgumentNullException($"Zpl command sequence for label {printData.LabelFullName} could not be generated.");
                    }

                    // The masked copy is used only for logging; the printer receives the sequence
                    // with the real passwords.
                    var zplSequenceToLog = MaskPasswordCommands(zplSequenceToPrint);
                    try
                    {
                        Logger.Log(LogLevels.Info, "Zpl command generated for printer. ZPL content [" + zplSequenceToLog + "]");
                        RawPrinterHelper.Print(printData.PrinterName, zplSequenceToPrint, printData.DocumentName);
                    }
                    catch (Exception e)
                    {
                        Logger.Log(LogLevels.Error,
                            "Could not print label " + printData.LabelFullName + " on printer " + printData.PrinterName +
                            " with the zpl commands " + zplSequenceToLog + " and the document name " +
                            printData.DocumentName + ". An error occured, while printing.", e);
                        // The print error is rethrown, so the outer catch logs it a second time
                        // before passing it on to the caller.
                        throw;
                    }
                }
                catch (Exception exception)
                {
                    Logger.Log(LogLevels.Error, $"Could not print label with rfid data, due to the following unexpected error: {exception}");
                    throw;
                }
            }
        }

        /// <summary>
        /// Hides the access and kill passwords of a Zpl command sequence.
        /// </summary>
        /// <param name="zplSequence">The Zpl command sequence.</param>
        /// <returns>The Zpl command sequence without the password values.</returns>
        private static string MaskPasswordCommands(string zplSequence)
        {
            // Null or empty input is returned unchanged, which the regular expression replacement
            // would otherwise reject on null.
            if (string.IsNullOrEmpty(zplSequence))
            {
                return zplSequence;
            }

            // Every password write block is replaced, whatever its content, by a fixed masked
            // block with four asterisks for each password, so the log never shows the real lengths
            // or values.
            return Regex.Replace(zplSequence, @"\^RFW,H,P\^FD[^\^]*\^FS", "^RFW,H,P^FD****,****^FS");
        }

        /// <summary>
        /// Generates a binary value of RFID bits (EPC Memory, User Memory, Lock Memory, and so on) that represent identification strings,
        /// and the associated RFID commands containing this binary value in human readable form (as strings) that can be sent to
        /// and understood by the printer.
        /// </summary>
        /// <returns>The generated RFID printer commands.</returns>
        private string GenerateClass1Gen2RfidZplPrinterCommands(PrintData printData)
        {
            // The parts are joined in a fixed order: tag type ^RS8, EPC writes, user memory write,
            // then password and lock commands. Empty RFID data yields no parts, and the joined
            // result is an empty string.
            List<string> returnValue = new List<string>();
            if (printData?.RfidDataAsObject != null)
            {
                returnValue.Add("^RS8");
            }

            // The EPC and user memory writes are added only when their raw data is non-empty, but
            // the locking commands are added whenever an RFID data object exists.
            if (!string.IsNullOrEmpty(printData?.RfidDataAsObject?.EpcMem?.EpcMemoryRawData?.RawData))
            {
                returnValue.Add(GenerateEpcMemoryCommands(printData.RfidDataAsObject?.EpcMem?.EpcMemoryRawData));
            }

            if (!string.IsNullOrEmpty(printData?.RfidDataAsObject?.UserMemoryRawData?.RawData))
            {
                returnValue.Add(GenerateUserMemoryCommands(printData.RfidDataAsObject?.UserMemoryRawData));
            }

            if (printData?.RfidDataAsObject != null)
            {
                returnValue.Add(GenerateLockingCommands(printData.RfidDataAsObject));
            }

            return string.Join("\n", returnValue.ToArray());
        }

        /// <summary>
        /// Insert the RFID commands into the generated Zpl memory stream.
        /// </summary>
        /// <param name="rfidPrinterCommands">The Rfid printer commands.</param>
        /// <param name="zplMemoryStream">The generated Zpl memory stream.</param>
        /// <returns></returns>
        private string InsertRfidCommandsIntoTFormerZplMemoryStream(string rfidPrinterCommands, Binary zplMemoryStream)
        {
            // The binary is decoded with StreamReader's default UTF-8 decoding, which also honours
            // a byte order mark if one is present.
            string zplMemory;
            var resultBuilder = new StringBuilder(10240);
            using (var memoryStream = new MemoryStream(zplMemoryStream.ToArray()))
            using (var streamReader = new StreamReader(memoryStream))
            {
                zplMemory = streamReader.ReadToEnd();
            }
            // Text before the first ^XZ is kept, then the RFID commands, then the rest from ^XZ
            // on, so the commands end up inside the label format. If "^XZ" is missing, IndexOf
            // returns -1 and Substring throws ArgumentOutOfRangeException.
            resultBuilder.Append(zplMemory.Substring(0, zplMemory.IndexOf("^XZ", StringComparison.Ordinal)));
            resultBuilder.Append(rfidPrinterCommands);
            resultBuilder.Append(zplMemory.Substring(zplMemory.IndexOf("^XZ", StringComparison.Ordinal)));
            return resultBuilder.ToString();

        }

        /// <summary>
        /// Encodes data into Hex.
        /// </summary>
        /// <param name="codePage">The code page, e.g. ISO Latin alphabet no. 1.</param>
        /// <param name="message">The message to be encoded.</param>
        /// <param name="padding">How to pad the resulting message.</param>
        /// <param name="endOfTransmission">Calling with this parameter sets a end of transmission (EOT) character at the end of the label.</param>
        /// <returns></returns>
        private string EncodeDataIntoHex(IDorlelioEncoderCodePage codePage, string message, Padding? padding, bool? endOfTransmission)
        {
            // The "!" is added to the text before encoding, so it is encoded and padded together
            // with the message and is also part of any error text logged below.
            if (endOfTransmission == true)
            {
                message = message + "!";
            }

            BitArray convertedMessage;
            try
            {
                // Encoding failures are logged with the message text and rethrown, so nothing is
                // written to the tag.
                convertedMessage = DorlelioEncoder.Encode(codePage, message);
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, "Could not encode message " + message + " with error " + e.Message);
                throw;
            }

            // After any branch the bit count is a multiple of 8, which ConvertBitArrayToHexString
            // needs because it handles whole bytes only and would drop trailing bits.
            if (padding != null)
            {
                switch (padding)
                {
                    case Padding.PadWithZeroes:
                    {
                        // Zero bits are put in front of the message to reach a whole byte: 13 bits
                        // gives ceil(13/8)*8 - 13 = 3 leading zeros, 16 bits in total.
                        var ent = new BitArray((int) Math.Ceiling(convertedMessage.Length / 8d) * 8 - convertedMessage.Length);
                        var newMessage = new bool[ent.Count + convertedMessage.Count];
                        ent.CopyTo(newMessage, 0);
                        convertedMessage.CopyTo(newMessage, ent.Length);
                        convertedMessage = new BitArray(newMessage);
                        break;
                    }

                    case Padding.TruncateRemainingBits:
                        // Raising Length adds false bits at the end, so 13 bits grows to 16 with
                        // three trailing zeros and a whole byte count gives no change.
                        convertedMessage.Length = (int)Math.Ceiling(convertedMessage.Length / 8d) * 8;
                        break;

                    case Padding.VDA5500UmPad:
                    {
                        var counter1 = 0;
                        // Bits are appended one by one from the mask until the length is a
                        // multiple of 16, so a 50-bit message takes mask bits 0 to 13 and ends at
                        // 64 bits.
                        while (convertedMessage.Length % 16 != 0)
                        {
                            convertedMessage.Length++;
                            convertedMessage[convertedMessage.Length - 1] = RfidPaddingMasks.VDA5500UmPad[counter1];
                            counter1++;
                        }

                        break;
                    }
                    case Padding.Vda5500EpcPad:
                    {
                        var counter1 = 0;
                        while (convertedMessage.Length % 16 != 0)
                        {
                            convertedMessage.Length++;
                            convertedMessage[convertedMessage.Length - 1] = RfidPaddingMasks.VDA5500EpcPad[counter1];
                            counter1++;
                        }

                        break;
                    }
                    // Any padding value not matched above falls back to the EPC mask, the same as
                    // when no padding is given at all.
                    default:
                    {
                        var counter1 = 0;
                        while (convertedMessage.Length % 16 != 0)
                        {
                            convertedMessage.Length++;
                            convertedMessage[convertedMessage.Length - 1] = RfidPaddingMasks.VDA5500EpcPad[counter1];
                            counter1++;
                        }

                        break;
                    }
                }
            }
            else
            {
                // Without a padding setting the EPC mask is used too, whatever memory is being
                // encoded.
                var counter = 0;
                while (convertedMessage.Length % 16 != 0)
                {
                    convertedMessage.Length++;
                    convertedMessage[convertedMessage.Length - 1] = RfidPaddingMasks.VDA5500EpcPad[counter];
                    counter++;
                }
            }

            // If this check fails a FormatException is thrown, whose text includes the message as
            // it was after any "!" was added.
            if (convertedMessage.Length % 8 != 0)
            {
                throw new FormatException("The message " + message + " could not be padded successfully.");
            }

            return ConvertBitArrayToHexString(convertedMessage);
        }

        /// <summary>
        /// Converts a BitArray into a hex string according to the current print mode.
        /// </summary>
        /// <param name="convertedMessage">The BitArray to convert.</param>
        /// <returns>Converted BitArray as Hex string.</returns>
        private string ConvertBitArrayToHexString(BitArray convertedMessage)
        {
            // This dump is logged only when the priority is exactly Debug, unlike the "<= Debug"
            // checks used elsewhere in this class.
            if (Settings.Configuration.NLogLogPriority == LogLevels.Debug)
            {
                var ret = "";
                foreach (var bit in convertedMessage)
                {
                    ret += (bool)bit ? "1" : "0";
                }

                Logger.Log(LogLevels.Debug, "RFID binary value before reverse each byte [" + ret + "]");
            }

            // The bits of each 8-bit group are reversed in place, and the caller's BitArray is
            // changed. BitArray.CopyTo puts index 0 into the lowest bit of a byte, so without the
            // reversal the first bit of each group would end up as the lowest bit and not the
            // highest.
            int nextBit = 0;
            var bits = new BitArray(8);
            // For group bits 1,0,0,0,0,0,0,0 the reversal moves the 1 to index 7, and CopyTo gives
            // byte 0x80, shown as "80", where 0x01 would result without it.
            for (int i = 0; i < convertedMessage.Length / 8; i++)
            {
                for (int j = 7; j >= 0; j--)
                {
                    bits[nextBit] = convertedMessage[(i * 8) + j];
                    nextBit++;
                }

                nextBit = 0;
                for (int j = 0; j < 8; j++)
                {
                    convertedMessage[(i * 8) + j] = bits[j];
                }
            }

            var hexBytes = new byte[convertedMessage.Length / 8];
            if (Settings.Configuration.NLogLogPriority == LogLevels.Debug)
            {
                var ret = "";
                foreach (var bit in convertedMessage)
                {
                    ret += (bool)bit ? "1" : "0";
                }

                Logger.Log(LogLevels.Debug, "RFID binary value after reverse each byte [" + ret + "]");
            }


            convertedMessage.CopyTo(hexBytes, 0);
            // BitConverter writes "80-0F", so the hyphens are removed to get one continuous
            // upper-case hex string such as "800F".
            return BitConverter.ToString(hexBytes).Replace("-", "");
        }

        /// <summary>
        /// Generate printer commands for EPC memory.
        /// </summary>
        /// <param name="epcData">The raw EPC data.</param>
        /// <returns>Rfid printer commands for EPC.</returns>
        private string GenerateEpcMemoryCommands(EpcMemoryRawData epcData)
        {
            List<string> returnValue = new List<string>();
            // With null epcData, null raw data reaches the encoder, and a failure there is logged
            // and rethrown by EncodeDataIntoHex.
            var encodedMessage = EncodeDataIntoHex(new VwRfidCodePage(), epcData?.RawData, epcData?.PaddingOfData, epcData?.EndOfTransmission);

            //protocol of EPC: PC bits 
            if (epcData?.Pc.UseProtocolControl == true)
            {
                Logger.Log(LogLevels.Debug, $"Create Header");
                // The count is hex characters divided by four, so it counts 16-bit words; 24 hex
                // characters (96 bits) give 6.
                var numberOfBytes = (int)Math.Ceiling(encodedMessage.Length/4d);
                Logger.Log(LogLevels.Debug, string.Format("Header length in bytes [{0}]", numberOfBytes));
                // BitConverter yields the int's bytes lowest first on a little-endian machine;
                // cutting Length to 8 keeps only the low byte, and the bit swap below keeps only
                // its lowest five bits.
                var headerArray = new BitArray(BitConverter.GetBytes(numberOfBytes));
                headerArray.Length = 8;
                if (Settings.Configuration.NLogLogPriority <= LogLevels.Debug)
                {
                    var index = 0;
                    foreach (var bit in headerArray)
                    {
                        Logger.Log(LogLevels.Debug, $"Header bit on position [{index}] = [{bit}]");
                        index++;
                    }
                }
                
                // A copy is needed because the swap reads the original bit positions while
                // overwriting them. The five-bit count is written highest bit first at indexes 0
                // to 4, followed by UM, XPC and T.
                var storeHeaderArray = (BitArray)headerArray.Clone();
                headerArray[0] = storeHeaderArray[4];
                headerArray[1] = storeHeaderArray[3];
                headerArray[2] = storeHeaderArray[2];
                headerArray[3] = storeHeaderArray[1];
                headerArray[4] = storeHeaderArray[0];
                // Set UM region
                headerArray[5] = epcData.Pc.Um ?? false;
                // Set XPC indicator
                headerArray[6] = epcData.Pc.Xpc ?? false;
                // Set number system for EPC length bits
                headerArray[7] = epcData.Pc.T ?? false;

                var afi = epcData.Pc.AfiString;
                // The byte reversal in the conversion turns index 0 into the top bit, so a count
                // of 6 (00110) with all flags false gives 0011 0000, that is "30". The AFI string
                // is appended unchanged after it.
                var hexHeaderValue = ConvertBitArrayToHexString(headerArray);
                Logger.Log(LogLevels.Info, $"Header as HEX [{hexHeaderValue}{afi}]");

                returnValue.Add("^RFW,H,1,2,1^FD" + hexHeaderValue + afi + "^FS");
            }

            Logger.Log(LogLevels.Info, "RFID EPC write value  as HEX [" + encodedMessage + "]");
            Report.Add(new ReportContentEntity(null, "EPC_HEX", encodedMessage));
            // The EPC data write is always emitted, with or without the separate header write
            // above, and its hex value is also stored in Report as "EPC_HEX".
            returnValue.Add("^RFW,H,,,A");
            returnValue.Add("^FD" + encodedMessage + "^FS");

            return string.Join("\n", returnValue.ToArray());
        }

        /// <summary>
        /// Generate printer commands for User memory.
        /// </summary>
        /// <param name="userData">The raw User data.</param>
        /// <returns>Rfid printer commands for User.</returns>
        private string GenerateUserMemoryCommands(UserMemoryRawData userData)
        {
            var returnValue = new List<string>();
            var encodedMessage = EncodeDataIntoHex(new VwRfidCodePage(), userData?.RawData, userData?.PaddingOfData, userData?.EndOfTransmission);
            // The byte count is the hex length halved and rounded up, so "00112233" (8 characters)
            // writes 4 bytes, starting at block 0 of bank 3.
            returnValue.Add($"^RFW,H,0,{(int) Math.Ceiling(encodedMessage.Length / 2d)},3");
            returnValue.Add("^FD" + encodedMessage + "^FS");
            Report.Add(new ReportContentEntity(null, "UM_HEX", encodedMessage));
            return string.Join("\n", returnValue.ToArray());
        }

        /// <summary>
        /// Generate printer commands for Lock Memory.
        /// </summary>
        /// <param name="rfidData">The raw Rfid data.</param>
        /// <returns>Rfid printer commands for lock config.</returns>
        private string GenerateLockingCommands(RfidData rfidData)
        {
            var returnValue = new List<string>();

            // A password counts as set when it is non-empty; its text goes into the command
            // unchanged, so it must already be in the form the printer expects.
            var isAccessPwSet = !string.IsNullOrEmpty(rfidData?.AccessPassword);
            var isKillPwSet = !string.IsNullOrEmpty(rfidData?.KillPassword);
            var isEpcLocked = rfidData?.EpcMem?.EpcMemoryRawData?.Permalock == true;
            var isUserLocked = rfidData?.UserMemoryRawData?.Permalock == true;

            var hexAccessPasswordValue = isAccessPwSet ? rfidData.AccessPassword : "";
            var hexKillPasswordValue = isKillPwSet ? rfidData.KillPassword : "";

            // The access and kill passwords are always written, empty when not set, and this is
            // the block that MaskPasswordCommands hides in the log.
            returnValue.Add(string.Format($"^RFW,H,P^FD{hexAccessPasswordValue},{hexKillPasswordValue}^FS"));

            // In the lock command the first field is "L" only when a kill password is set, and the
            // second only when an access password is set, following the variables as they are
            // named here.
            var lockKillReadWriteToAccess = isAccessPwSet ? "L" : "";
            var lockAccessReadWriteToAccess = isKillPwSet ? "L" : "";

            // Permalock wins over a plain lock: with Permalock true the field is "P", else "L"
            // when an access password exists, else empty so the memory is left as it is.
            var lockEpcModeCommand = isEpcLocked ? "P" : isAccessPwSet ? "L" : "";
            var lockUserModeCommand = isUserLocked ? "P" : isAccessPwSet ? "L" : "";
            returnValue.Add(string.Format($"^RLM,{lockAccessReadWriteToAccess},{lockKillReadWriteToAccess},{lockEpcModeCommand},{lockUserModeCommand}^FS"));

            return string.Join("\n", returnValue.ToArray());
        }

        #region Dispose
        /// <summary>
        /// Guards against running the cleanup twice, so a second Dispose call returns at once.
        /// </summary>
        private bool _isDisposed;

        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                // After disposal Report is null, so any later PrintLabel call fails with
                // NullReferenceException when it adds a report entry.
                Report?.Clear();
                Report = null;
            }

            _isDisposed = true;
        }

        public void Dispose()
        {
            // Since this class declares no finalizer, SuppressFinalize only matters for subclasses
            // that add one.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
