/*
 * Lists the serial baud rates on offer. Each member's value is the rate itself, so a cast to int
 * gives the rate as a number, and the Description gives the same number as text.
 */
using System.ComponentModel;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

public enum BaudRates : int
{
    [Description("110")] BR_000110 = 110,
    [Description("300")] BR_000300 = 300,
    [Description("1200")] BR_001200 = 1200,
    [Description("4800")] BR_004800 = 4800,
    [Description("9600")] BR_009600 = 9600,
    [Description("19200")] BR_019200 = 19200,
    [Description("38400")] BR_038400 = 38400,
    [Description("57600")] BR_057600 = 57600,
    [Description("111111")] BR_111111 = 111111,
    [Description("115200")] BR_115200 = 115200,
    [Description("128000")] BR_128000 = 128000,
    [Description("230400")] BR_230400 = 230400,
    [Description("250000")] BR_250000 = 250000,
    [Description("256000")] BR_256000 = 256000,
    [Description("460800")] BR_460800 = 460800,
    [Description("921600")] BR_921600 = 921600,
    /// <summary>
    /// BR_1000000 has seven digits, so it does not follow the six-digit padding of the other names.
    /// </summary>
    [Description("1000000")] BR_1000000 = 1000000
}
