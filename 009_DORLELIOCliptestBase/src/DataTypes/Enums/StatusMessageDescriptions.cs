namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

/// <summary>
/// Implicitly numbered from Service = 0, so order defines the values.
/// </summary>
public enum StatusMessageDescriptions
{
    Service,

    Clients,

    Client,

    Backend,

    ProductionInterface,

    Errors,

    Receivers,

    Tests,
}
