/*
 * Turns one device reply frame into typed fields. The text is split on the "STAT:" and "DATA:"
 * markers, and the item after each marker is that command's value. The first two STAT characters
 * become Status, while DATA is read as hex text at fixed offsets: two signed big-endian 16-bit
 * forces, one byte each for temperature and humidity, and six bytes for a timestamp. Any exception
 * makes Parse return null, and a missing marker leaves its fields at their defaults.
 */
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using System.Buffers.Binary;
using System.Text.RegularExpressions;

namespace DORLELIO.Cliptest.Eventing.PrivaVia;

public class ProcessData
{
    public string Status { get; private set; }
    public int Temperature { get; private set; }
    public int Humidity { get; private set; }
    public DateTime Timestamp { get; private set; }
    public int PeakTensionForce { get; private set; }
    public int TargetTensionForce { get; private set; }
    public string Message { get; private set; }

    /// <summary>
    /// Raw text after each marker, running up to the next marker or the end of the message.
    /// </summary>
    public string STAT { get; private set; }
    public string DATA { get; private set; }

    /// <summary>
    /// Used both in the split pattern and as IndexOf keys, so each pattern item and each key must
    /// be exactly the same text.
    /// </summary>
    private const string StatusCommand = "STAT:";
    private const string DataCommand = "DATA:";


    /// <summary>
    /// Sets only Message; every other property is filled in by Parse.
    /// </summary>
    public ProcessData(string message)
    {
        Message = message;
    }

    /// <summary>
    /// DATA Answer: 8000 0064 07 D0 0A 1E 10 27 14 3E 0F 1C 01 A5 64 01A4 07D0
    /// Parameter Length Description
    /// Peak force(tens.) 2 Hex (0C37 mA) DEC: 3127
    /// Peak force(ret.) 2 Hex (03E8 mA) DEC: 1000
    /// T During Process 2 Hex DEC positive only (°C)
    /// RH During Process 2 Hex (%)
    /// Timestamp of process 6 Hex (Y-M-D-h-min-s)
    /// Operator ID 2 Hex (XX)
    /// OEM Specific / Reserved 2 Hex (OEM Specifi
    /// Relax Time 2 Hex DEC positive only (ms)
    /// Wait Time 2 Hex DEC positive only (ms)w
    /// </summary>
    /// <param name="message"></param>
    /// <returns></returns>

    public static ProcessData? Parse(string message)
    {
        ProcessData processData = new ProcessData(message);

        try
        {
            Logger.Log(LogLevels.Info, "Try to parse process data. Message: " + message, LogDestination.AppendedAndGlobal);

            // The constants are inserted unescaped, and the capturing groups make Split keep the
            // markers; "STAT:00DATA:0C37" becomes ["STAT:", "00", "DATA:", "0C37"] once empty
            // items are dropped.
            Regex splitter = new Regex(@"(" + StatusCommand + @")|(" + DataCommand + ")");
            var positions = splitter.Split(message)
                .Where(s => string.IsNullOrEmpty(s) == false).ToList();

            // IndexOf finds the first occurrence, so a repeated marker is ignored.
            var statusPosition = positions.IndexOf(StatusCommand);
            if (statusPosition != -1)
            {
                if (positions.Count > statusPosition + 1)
                {
                    processData.STAT = positions[statusPosition + 1];

                    // A value shorter than two characters makes Substring throw, so "STAT:0"
                    // parses to null.
                    processData.Status = processData.STAT.Substring(0, 2);

                    Logger.Log(LogLevels.Info, "Parsing STAT command with value:" + processData.Status, LogDestination.AppendedAndGlobal);
                }
                else
                {
                    Logger.Log(LogLevels.Warn, "No value found for STAT in " + message, LogDestination.AppendedAndGlobal);
                }
            }

            var dataPosition = positions.IndexOf(DataCommand);
            if (dataPosition != -1)
            {
                if (positions.Count > dataPosition + 1)
                {
                    processData.DATA = positions[dataPosition + 1];

                    Logger.Log(LogLevels.Info, "Parsing DATA command with value:" + processData.DATA, LogDestination.AppendedAndGlobal);


                    // This only warns; the reads below reach index 49, so 50 to 53 characters
                    // still parse, and a shorter value throws and makes Parse return null.
                    if (processData.DATA.Length < 54)
                    {
                        Logger.Log(LogLevels.Warn, "Value of DATA needs at least 54 characters. Value: " + processData.DATA, LogDestination.AppendedAndGlobal);
                    }

                    var peakForceCalibration = HexStringToByteArray(processData.DATA.Substring(0, 4)); //2 Hex (0C37 mA) DEC: 3127
                    // Big-endian signed: "0C37" gives bytes 0x0C, 0x37 and thus 3127, while values
                    // from "8000" upward come out negative, for example "FFFF" gives -1.
                    processData.PeakTensionForce = BinaryPrimitives.ReadInt16BigEndian(new ReadOnlySpan<byte>(peakForceCalibration));

                    var peakForceReturn = HexStringToByteArray(processData.DATA.Substring(4, 4)); //2 Hex (03E8 mA) DEC: 1000
                    processData.TargetTensionForce = BinaryPrimitives.ReadInt16BigEndian(new ReadOnlySpan<byte>(peakForceReturn));

                    var timestamp = processData.DATA.Substring(38, 12); //6 Hex (Y-M-D-h-min-s)

                    var year = HexStringToByteArray(timestamp.Substring(0, 2))[0];//D0 = 2000+
                    var month = HexStringToByteArray(timestamp.Substring(2, 2))[0];//0A
                    var day = HexStringToByteArray(timestamp.Substring(4, 2))[0];//1E
                    var hour = HexStringToByteArray(timestamp.Substring(6, 2))[0];//10
                    var minutes = HexStringToByteArray(timestamp.Substring(8, 2))[0];//27
                    var seconds = HexStringToByteArray(timestamp.Substring(10, 2))[0];//14

                    // Each part is one byte, and the year is 2000 plus that byte; an impossible
                    // date, such as a month of 0, makes the DateTime constructor throw, and Parse
                    // returns null.
                    processData.Timestamp = new DateTime(2000 + year, month, day, hour, minutes, seconds);

                    // A single byte, so values range from 0 to 255 and none is negative.
                    processData.Temperature = HexStringToByteArray(processData.DATA.Substring(34, 2))[0];

                    processData.Humidity = HexStringToByteArray(processData.DATA.Substring(36, 2))[0];


                    Logger.Log(LogLevels.Info,
                        $"Result of DATA command: " +
                        $"Temperature: {processData.Temperature} °C, " +
                        $"Humidity: {processData.Humidity} %, " +
                        $"TensioningCurrent: {processData.PeakTensionForce} mA, " +
                        $"Timestamp: {processData.Timestamp}",
                        LogDestination.AppendedAndGlobal);
                }
                else
                {
                    Logger.Log(LogLevels.Warn, "No value found for DATA in " + message, LogDestination.AppendedAndGlobal);
                }
            }

            // Reached even when neither marker was present, returning an object with only Message
            // set.
            return processData;
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Error, ex, LogDestination.AppendedAndGlobal);
        }

        return null;
    }

    /// <summary>
    /// https://stackoverflow.com/questions/270619/convert-string-to-byte-array-in-c-sharp
    /// </summary>
    /// <param name="hex"></param>
    /// <returns></returns>
    private static byte[] HexStringToByteArray(String hex)
    {
        // Converts each pair of hex digits, so "1A2B" gives [0x1A, 0x2B]; an odd length makes the
        // last Substring throw, and non-hex characters make Convert.ToByte throw.
        return Enumerable.Range(0, hex.Length)
                         .Where(x => x % 2 == 0)
                         .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                         .ToArray();
    }
}
