/*
 * Defines the envelope and result types that client/service exchanges pass through, plus status,
 * settings, license, sync, master data and operator interaction payloads. A DataContainer names
 * the ProcessAction and carries its payload as an XElement, so the receiver picks the payload type
 * from the action. Its Result starts as a SUCCESS result that a handler may overwrite.
 * UserInteractionMessage nests a further serialized message in its own Data in the same way.
 * ReturnContainer is an in-process call result whose Success is derived from its code.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Base.DataTypes.Messages
{
    [Serializable]
    public partial class StatusDetailMessage
    {
        public StatusDetailKeys Key { get; set; }
        public string Value { get; set; }
    }

    [Serializable]
    public partial class StatusMessage
    {
        public string Name { get; set; }
        public StatusMessageDescriptions Description { get; set; }
        public bool Status { get; set; }
        /// <summary>
        /// Both detail lists start empty rather than null, so a status with no details can be
        /// enumerated directly.
        /// </summary>
        public List<StatusDetail> StatusDetails { get; set; } = new List<StatusDetail>();
        public List<CustomDetail> CustomDetails { get; set; } = new List<CustomDetail>();
    }

    [Serializable]
    public partial class ServiceStatusMessage
    {
        public List<StatusMessage> StatusMessages { get; set; } = new List<StatusMessage>();
    }

}

namespace DORLELIO.Cliptest.Base.DataTypes
{
    using System.Xml.Linq;
    using DORLELIO.Cliptest.Base.DataTypes.Enums;

    /// <summary>
    /// Envelope of every message between clients and service: the action, its serialized data and the result.
    /// </summary>
    [Serializable]
    public partial class DataContainer
    {
        public ProcessActions ProcessAction { get; set; }
        /// <summary>
        /// Only an XElement, so deserializing it means knowing from ProcessAction which message
        /// type it holds.
        /// </summary>
        public XElement Data { get; set; }
        /// <summary>
        /// Initialized for every container, including one made by the parameterless constructor.
        /// Because ResultMessage's message defaults to an empty string, a handler that sets nothing
        /// reports SUCCESS with an empty message.
        /// </summary>
        public ResultMessage Result { get; set; } = new ResultMessage(ResultCode.SUCCESS);

        public DataContainer()
        {
        }

        public DataContainer(ProcessActions processAction, XElement data)
        {
            ProcessAction = processAction;
            Data = data;
        }
    }


    /// <summary>
    /// Result of a request: its code and a message.
    /// </summary>
    [Serializable]
    public partial class ResultMessage
    {
        public ResultCode Code { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Neither constructor sets it, so it keeps the enum's default value unless assigned.
        /// </summary>
        public ErrorCode ErrorCode { get; set; }

        public ResultMessage()
        {
        }

        /// <summary>
        /// The message defaults to an empty string rather than null.
        /// </summary>
        public ResultMessage(ResultCode code, string message = "")
        {
            Code = code;
            Message = message;
        }
    }

    /// <summary>
    /// Result of a backend or production interface call.
    /// </summary>
    [Serializable]
    public partial class ModulesMessage
    {
        public List<Module> Modules { get; set; } = new List<Module>();
    }

    [Serializable]
    public partial class SettingsMessage
    {
        public string ClientId { get; set; }
        public Base.ClientSettings.ClientSettings Settings { get; set; }

        public SettingsMessage()
        {
        }

        public SettingsMessage(string clientId, Base.ClientSettings.ClientSettings settings)
        {
            ClientId = clientId;
            Settings = settings;
        }
    }

    [Serializable]
    public partial class ServiceSettingsMessage
    {
        public Base.ServiceSettings.ServiceSettings Settings { get; set; }

        public ServiceSettingsMessage()
        {
        }

        public ServiceSettingsMessage(Base.ServiceSettings.ServiceSettings settings)
        {
            Settings = settings;
        }
    }

    [Serializable]
    public partial class LicenseMessage
    {
        public bool IsReportingLicensed { get; set; }
    }

    [Serializable]
    public partial class SyncMessage
    {
        public Test Test { get; set; }
    }

    [Serializable]
    public partial class MasterDataMessage
    {
        public MessageType Type { get; set; }
        public MasterData MasterData { get; set; }
    }

    /// <summary>
    /// Request of an interaction with the operator (a dialog, a scan, a password); Data holds its serialized message.
    /// </summary>
    [Serializable]
    public partial class UserInteractionMessage
    {
        public RequestActions RequestAction { get; set; }
        /// <summary>
        /// The serialized request message. The constructor taking a string, group and source wraps
        /// that string in an element named Data.
        /// </summary>
        public XElement Data { get; set; }

        public UserInteractionMessage()
        {
        }

        public UserInteractionMessage(RequestActions requestAction, XElement data)
        {
            RequestAction = requestAction;
            Data = data;
        }
    }

    [Serializable]
    public partial class DialogMessage
    {
        public string Title { get; set; }
        public string Question { get; set; }
        public bool IsPassword { get; set; }
        public bool CancelationEnabled { get; set; }
        public string InputValue { get; set; }
        public bool Result { get; set; }
        public string Username { get; set; }
    }

    public partial class ReturnContainer
    {
        public ResultCode Result { get; set; }
        public string Message { get; set; }
        public object Data { get; set; }
        /// <summary>
        /// An alias of Data: both read and write the same value, so setting one changes the other.
        /// </summary>
        public object Object { get => Data; set => Data = value; }
        /// <summary>
        /// Left null by both constructors; it has a value only when assigned afterwards.
        /// </summary>
        public Exception Exception { get; set; }
        /// <summary>
        /// True only for ResultCode.SUCCESS; every other code gives false.
        /// </summary>
        public bool Success => Result == ResultCode.SUCCESS;

        public ReturnContainer(ResultCode result, string message = "", object data = null)
        {
            Result = result;
            Message = message;
            Data = data;
        }

        /// <summary>
        /// Decides overloads by argument type. new ReturnContainer(ResultCode.SUCCESS, "text")
        /// binds to the string overload and sets Message to "text" with Data null. Passing a list
        /// binds here instead, giving Data the list and Message an empty string.
        /// </summary>
        public ReturnContainer(ResultCode result, object data)
            : this(result, string.Empty, data)
        {
        }
    }
}
