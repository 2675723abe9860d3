using System.ComponentModel;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

/// <summary>
/// Descriptions equal the underlying values: SUCCESS is 0 and ERROR is 1.
/// </summary>
public enum ResultCode : int
{
    [Description("0")] SUCCESS,
    [Description("1")] ERROR,
    // Names of the same codes used by callers of other versions
    Success = SUCCESS, success = SUCCESS, Successful = SUCCESS, ConfirmationSuccess = SUCCESS, OK = SUCCESS, Ok = SUCCESS, ok = SUCCESS, rcOK = SUCCESS, Nothing = SUCCESS,
    Error = ERROR, error = ERROR, FAILED = ERROR, Failed = ERROR, FAILURE = ERROR, Fail = ERROR, NOK = ERROR, NOT_OK = ERROR, NotOk = ERROR, IntError = ERROR, InternalError = ERROR, RuntimeExceptionError = ERROR, SystemException = ERROR, Invalid = ERROR, UNKNOWN = ERROR, Warning = ERROR,
    // names used by the production interfaces II (034: its return container starts as NoData and a request that goes through leaves it so)
    NoData = SUCCESS,
}
