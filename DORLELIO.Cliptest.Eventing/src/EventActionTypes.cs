/*
 * Bit flags for event action categories, one bit per category from None to TimeSpan, plus aliases
 * that share those values and so cannot be told apart at runtime.
 */
using System;

namespace DORLELIO.Cliptest.Eventing;

[Flags]
public enum EventActionTypes : long
{
    /// <summary>
    /// Empty is the only zero value, and bit 0 is never assigned, so None is 2 and All (0xFFFF)
    /// also sets bits that no member uses.
    /// </summary>
    Empty = 0b00000000,
    None = 0b00000010,
    ClipStatus = 0b000000100,
    Test = 0b0000001000,
    Text = 0b000010000,
    ScannerMessage = 0b000100000,
    Raw = 0b001000000,
    ServiceStatus = 0b010000000,
    TimeSpan = 0b100000000,
    // names of the other generations of this contract, joined as equal values
    CLEAR = Empty,
    All = 0xFFFF,
    Solo = None,
    ActionExecuted = None,
    ActionStart = None,
    ActionStop = None,
    String = Text,
    ServerMessage = Text,
    Scanner = ScannerMessage,
    CUSTOM = Raw,
    HttpMessage = Raw,
    DataReceived = Raw,
    ItemRead = Raw,
    ArgumentBased = ClipStatus,
    TestBased = Test,
    TestChanged = Test,
    TestInformation = Test,
    /// <summary>
    /// Combines two flags: 8 | 128 = 136.
    /// </summary>
    TestServiceStatusChanged = Test | ServiceStatus,
}
