/*
 * Receiver protocol; the TRB10 names are shortened forms of their Descriptions.
 */
using System.ComponentModel;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

public enum ReceiverProtocols
{
    [Description("TRB10_Long")] TRB10L,
    [Description("TRB10_Short")] TRB10S,
    [Description("ESP3")] ESP3,
}
