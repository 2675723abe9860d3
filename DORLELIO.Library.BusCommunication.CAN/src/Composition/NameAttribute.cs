namespace DORLELIO.Library.BusCommunication.CAN.Composition
{
    using System;
    using System.ComponentModel.Composition;

    /// <summary>
    /// Defines a metadate attribute for TransportProviderPlugin names.
    /// </summary>
    [MetadataAttribute]
    public class NameAttribute : Attribute, INameAttribute
    {
        /// <summary>
        /// The name of the Plugin
        /// </summary>
        private string _name;

        /// <summary>
        /// Initializes a new instance of the <see cref="NameAttribute"/> class.
        /// </summary>
        /// <param name="name">The name of the Plugin</param>
        public NameAttribute(string name)
        {
            // MEF exposes this through INameAttribute so back-ends can be found by their name.
            _name = name;
        }

        /// <summary>
        /// Gets the name of the Plugin.
        /// </summary>
        public string Name => _name;
    }
}
