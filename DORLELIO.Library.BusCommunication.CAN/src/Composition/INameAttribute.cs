namespace DORLELIO.Library.BusCommunication.CAN.Composition
{
    /// <summary>
    /// Defines the contract for the <see cref="NameAttribute"/> class.
    /// </summary>
    public interface INameAttribute
    {
        /// <summary>
        /// Gets the name of the plugin.
        /// </summary>
        string Name { get; }
    }
}
