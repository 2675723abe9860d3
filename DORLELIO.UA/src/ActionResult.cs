/*
 * Base for operation results that hold either an enum error or a raw integer code with optional
 * text, from which ErrorCode and ErrorText are derived.
 */
using System;

namespace DORLELIO.UA;

public abstract class ActionResult
{
    protected int? _ErrorCode;
    protected string _ErrorText;

    public Enum Error { get; protected set; }
    public int ErrorCode
    {
        get
        {
            try
            {
                // The enum wins over the raw code; if neither is set, or the enum can't convert to
                // int, the result is -1.
                return Error is not null ? Convert.ToInt32(Error) : _ErrorCode ?? -1;
            }
            catch (Exception) { return -1; }
        }
    }

    /// <summary>
    /// Zero means no error, so there is no text.
    /// </summary>
    public string ErrorText
        => ErrorCode == 0
            ? null
            : _ErrorText ?? $"{GetType().Name}_{(Error is not null ? Error.ToString() : _ErrorCode.HasValue ? _ErrorCode.ToString() : "?")}";

    public ActionResult(Enum error, string errorText = null)
    {
        Error = error;
        _ErrorText = errorText;
    }

    public ActionResult(int errorCode, string errorText = null)
    {
        _ErrorCode = errorCode;
        _ErrorText = errorText;
    }
}
