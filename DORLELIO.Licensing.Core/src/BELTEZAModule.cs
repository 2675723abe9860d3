using System;

namespace DORLELIO.Licensing.Core
{
    /// <summary>
    /// Dll Info
    /// </summary>
    public class BELTEZAModule
    {
        /// <summary>
        /// Get an empty module
        /// </summary>
        /// <returns></returns>
        public static BELTEZAModule GetEmptyModule()
        {
            // All properties keep their defaults: null name and versions, IsDemo false. Their
            // setters are private, so callers cannot fill them in afterwards.
            return new BELTEZAModule();
        }
        /// <summary>
        /// Get module name
        /// </summary>
        public string ModuleName { get; private set; }
        /// <summary>
        /// Get minimum version
        /// </summary>
        public Version MinVersion { get; private set; }
        /// <summary>
        /// Get maximum version
        /// </summary>
        public Version MaxVersion { get; private set; }
        /// <summary>
        /// Get if it's a demo module
        /// </summary>
        public bool IsDemo { get; private set; }
    }
}
