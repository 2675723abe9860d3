using System;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing
{
    /// <summary>
    /// Basic implementation for a Capablity.
    /// </summary>
    public abstract class CapabilityBase : IDisposable
    {
        /// <summary>
        /// Guid of capability.
        /// </summary>
        /// <value>The id.</value>
        public Guid Id { get; }

        /// <summary>
        /// Name of the capability.
        /// </summary>
        /// <value>The capability name.</value>
        public string Name { get; set; }

        /// <summary>
        /// Description of capability.
        /// </summary>
        /// <value>The description.</value>
        public abstract string Description
        {
            get;
        }

        /// <summary>
        /// Instance guid.
        /// </summary>
        /// <value>The instance identifier.</value>
        public Guid InstanceId { get; }

        /// <summary>
        /// Name of instance.
        /// </summary>
        /// <value>The name.</value>
        public string InstanceName { get; }

        /// <summary>
        /// Name of provider.
        /// </summary>
        /// <value>The provider.</value>
        public string ProviderName { get; }

        /// <summary>
        /// UI to configure.
        /// </summary>
        /// <value>The configuration control.</value>
        public virtual object ConfigurationControl
        {
            // Null means the capability offers no configuration UI.
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Configuration object.
        /// </summary>
        /// <value>The configuration.</value>
        public virtual SettingsBase Configuration
        {
            // Null means the capability has no settings object of its own.
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CapabilityBase" /> class.
        /// </summary>
        /// <param name="instanceId">The instance identifier.</param>
        /// <param name="instanceName">Name of the instance.</param>
        /// <param name="providerName">Name of the provider.</param>
        /// <param name="id">The identifier.</param>
        /// <param name="name">The capability name.</param>
        protected CapabilityBase(Guid instanceId, string instanceName, string providerName, Guid id, string name)
        {
            InstanceId = instanceId;
            InstanceName = instanceName;
            ProviderName = providerName;
            // An empty id means the capability has no stored identity, so it gets a fresh Guid and
            // each such construction yields a different Id. A non-empty id is kept, so saved
            // settings match again.
            Id = id.Equals(Guid.Empty) ? Guid.NewGuid() : id;
            // CapDefaultName is an override called from the base constructor, before the derived
            // constructor body runs. It must not rely on fields the derived class sets there. Null
            // and empty names both fall back to it.
            Name = (string.IsNullOrEmpty(name))
                ? CapDefaultName
                : name;
        }

        /// <summary>
        /// Save current settings of capability.
        /// </summary>
        public virtual void SaveSettings(SettingsBase configuration)
        {
        }

        /// <summary>
        /// Get default name of the capability.
        /// </summary>
        /// <value>Name of the capability.</value>
        public abstract string CapDefaultName
        {
            get;
        }

        /// <summary>
        /// Get whether the capability may be added more than once.
        /// </summary>
        /// <value>True if duplication is allowed.</value>
        public abstract bool AllowDuplication
        {
            get;
        }

        /// <summary>
        /// Update configuration.
        /// </summary>
        public virtual void Update(SettingsBase configuration)
        {
        }

        /// <summary>
        /// Indicates whether the instance has been disposed.
        /// </summary>
        protected bool Disposed;

        /// <summary>
        /// The Disposed flag makes repeated calls no-ops. Overrides should release their own
        /// resources and call the base, so the flag is set once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (Disposed)
                return;
            Disposed = true;
        }

        /// <summary>
        /// A derived class should not be able to override this method. Implements the dispose
        /// method.
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(Boolean disposing) above.
            Dispose(true);
            // No finalizer is declared here; this keeps the standard pattern for derived types
            // that add one.
            GC.SuppressFinalize(this);
        }
    }
}
