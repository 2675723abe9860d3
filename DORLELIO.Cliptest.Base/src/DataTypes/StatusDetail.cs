/*
 * Holds one status entry as a key, an optional value, a timestamp string and a description, all
 * settable, so it can be filled by either constructor or by property setters during
 * deserialization.
 */
using System.Text.Json.Serialization;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Base.DataTypes;

/// <summary>
/// 'StatusDetail' object type
/// </summary>
[Serializable]
public partial class StatusDetail
{
    public StatusDetail()
    {
    }

    public StatusDetail(StatusDetailKeys key, string? value)
    {
        Key = key;
        Value = value;
    }

    #region Properties
    public string? TimeStamp 
    { 
        get; 
        set; 
    }
    
    /// <summary>
    /// The key is written to and read from JSON as the enum member's name rather than its number.
    /// </summary>
    [JsonConverter(typeof(System.Text.Json.Serialization.JsonStringEnumConverter))]
    public StatusDetailKeys Key
    {
        get; 
        set;
    }
    
    public string? Value 
    { 
        get; 
        set; 
    }

    public string? Description 
    { 
        get; 
        set; 
    }
    
    #endregion
}
