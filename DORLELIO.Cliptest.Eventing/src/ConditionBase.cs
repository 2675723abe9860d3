using System;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing
{
    /// <summary>
    /// Basic condition.
    /// </summary>
    /// <seealso cref="System.IDisposable" />
    public abstract class ConditionBase : IDisposable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionBase" /> class.
        /// </summary>
        /// <param name="instanceId">The instance identifier.</param>
        /// <param name="instanceName">Name of the instance.</param>
        /// <param name="providerName">Name of the provider.</param>
        /// <param name="id">The identifier.</param>
        protected ConditionBase(Guid instanceId, string instanceName, string providerName, Guid id)
        {
            // This constructor leaves Name null; only the five-argument form applies a name or the
            // default.
            InstanceId = instanceId;
            InstanceName = instanceName;
            ProviderName = providerName;
            // Guid.Empty is replaced by a new Guid, so callers passing Guid.Empty get a distinct
            // Id each time.
            Id = id.Equals(Guid.Empty) ? Guid.NewGuid() : id;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionBase" /> class.
        /// </summary>
        /// <param name="instanceId">The instance identifier.</param>
        /// <param name="instanceName">Name of the instance.</param>
        /// <param name="providerName">Name of the provider.</param>
        /// <param name="id">The identifier.</param>
        /// <param name="name">The name.</param>
        protected ConditionBase(Guid instanceId, string instanceName, string providerName, Guid id, string name) : this(instanceId, instanceName, providerName, id)
        {
            // CondDefaultName runs from the base constructor, before the derived constructor body,
            // so its override must not depend on derived fields. Null and empty names both take
            // the default.
            Name = (string.IsNullOrEmpty(name))
                ? CondDefaultName
                : name;
        }

        /// <summary>
        /// Indicates whether the instance has been disposed.
        /// </summary>
        protected bool Disposed;

        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls return here and do nothing.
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
            // Keeps the standard pattern for derived types that declare a finalizer.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Unique identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public Guid Id { get; }

        /// <summary>
        /// Condition name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }

        /// <summary>
        /// Condition Description.
        /// </summary>
        /// <value>The description.</value>
        public abstract string Description
        {
            get;
        }

        public abstract EventActionTypes SupportedDataTypes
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
        /// Get a default name.
        /// </summary>
        /// <value>The name of the default.</value>
        public abstract string CondDefaultName
        {
            get;
        }

        /// <summary>
        /// Checks the result of condition.
        /// </summary>
        /// <returns></returns>
        public abstract bool Check(FeatureProviderEventArgs args);

        /// <summary>
        /// No-op by default. The provider passes its one Configuration object to every condition in
        /// turn.
        /// </summary>
        public virtual void SaveSettings(SettingsBase configuration)
        {
        }

        /// <summary>
        /// No-op by default; derived conditions apply a changed configuration here.
        /// </summary>
        public virtual void Update(SettingsBase configuration)
        {
        }
    }
}
