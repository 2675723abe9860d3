/*
 * Code-behind for a Blazor component that edits one database connection's settings (name, host,
 * instance, credentials and connection flags) through two-way bindable parameters. Each value
 * parameter is paired with a Changed callback and a private Bound property that reads the
 * parameter and forwards writes to that callback, so the parent owns all state and the component
 * keeps no copy. Two handlers raise the parent's test and delete callbacks, each carrying the
 * current Name.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Telerik.SvgIcons;

namespace DORLELIO.Library.BlazorComponents.Database
{
    public partial class DatabaseConfiguration : ComponentBase
    {
        [Parameter]
        public bool ShowEnabled { get; set; } = false;
        [Parameter]
        public bool Enabled { get; set; }
        [Parameter]
        public EventCallback<bool> EnabledChanged { get; set; }
        /// <summary>
        /// The setter never assigns Enabled; it only raises EnabledChanged, so a new value appears
        /// only after the parent stores it and re-renders this component with it. With no parent
        /// handler attached, InvokeAsync does nothing and the old value stays.
        /// </summary>
        private bool BoundEnabled { get { return Enabled; } set { EnabledChanged.InvokeAsync(value); } }
        [Parameter]
        public bool IsTesting { get; set; } = false;

        [Parameter]
        public bool HideMultipleActiveResultSets { get; set; }

        [Parameter]
        public bool ShowName { get; set; } = false;
        [Parameter]
        public bool ShowDeleteButton { get; set; } = false;
        [Parameter]
        public bool ShowEncryption { get; set; } = false;
        [Parameter]
        public bool ShowTrustServerCertificate { get; set; } = false;
        [Parameter]
        public string Name { get; set; }
        [Parameter]
        public EventCallback<string> NameChanged { get; set; }
        /// <summary>
        /// Same pattern as BoundEnabled: the returned Task from InvokeAsync is not awaited, so a
        /// property setter can start the parent's update without blocking.
        /// </summary>
        private string BoundName { get { return Name; } set { NameChanged.InvokeAsync(value); } }
        [Parameter]
        public string Host { get; set; }
        [Parameter]
        public EventCallback<string> HostChanged { get; set; }
        private string BoundHost { get { return Host; } set { HostChanged.InvokeAsync(value); } }
        [Parameter]
        public string Instance { get; set; }
        [Parameter]
        public EventCallback<string> InstanceChanged { get; set; }
        private string BoundInstance { get { return Instance; } set { InstanceChanged.InvokeAsync(value); } }
        [Parameter]
        public bool UseIntegratedSecurity { get; set; }
        [Parameter]
        public EventCallback<bool> UseIntegratedSecurityChanged { get; set; }
        private bool BoundUseIntegratedSecurity { get { return UseIntegratedSecurity; } set { UseIntegratedSecurityChanged.InvokeAsync(value); } }
        [Parameter]
        public string User { get; set; }
        [Parameter]
        public EventCallback<string> UserChanged { get; set; }
        private string BoundUser { get { return User; } set { UserChanged.InvokeAsync(value); } }
        [Parameter]
        public string Password { get; set; }
        [Parameter]
        public EventCallback<string> PasswordChanged { get; set; }
        /// <summary>
        /// The password flows only through the parent via PasswordChanged, like every other Bound
        /// property here.
        /// </summary>
        private string BoundPassword { get { return Password; } set { PasswordChanged.InvokeAsync(value); } }
        [Parameter]
        public bool MultipleActiveResultSets { get; set; }
        [Parameter]
        public EventCallback<bool> MultipleActiveResultSetsChanged { get; set; }
        private bool BoundMultipleActiveResultSets { get { return MultipleActiveResultSets; } set { MultipleActiveResultSetsChanged.InvokeAsync(value); } }
        [Parameter]
        public bool Encrypt { get; set; }
        [Parameter]
        public EventCallback<bool> EncryptChanged { get; set; }
        private bool BoundEncrypt { get { return Encrypt; } set { EncryptChanged.InvokeAsync(value); } }
        [Parameter]
        public bool TrustServerCertificate { get; set; }
        [Parameter]
        public EventCallback<bool> TrustServerCertificateChanged { get; set; }
        private bool BoundTrustServerCertificate { get { return TrustServerCertificate; } set { TrustServerCertificateChanged.InvokeAsync(value); } }
        /// <summary>
        /// Receives the Name parameter as its argument, so the parent can tell which configuration
        /// asked for a test.
        /// </summary>
        [Parameter]
        public EventCallback<string> OnTestConnection { get; set; }
        [Parameter]
        public EventCallback<string> OnDeleteClick { get; set; }
        /// <summary>
        /// Sends the parameter value Name, i.e. whatever the parent last bound, not an unsaved edit
        /// held here.
        /// </summary>
        async Task TestConnectionHandler()
        {
            await OnTestConnection.InvokeAsync(Name);
        }
        /// <summary>
        /// Mirrors TestConnectionHandler, handing Name to OnDeleteClick so the parent decides what
        /// to remove.
        /// </summary>
        async Task DeleteClickHandler()
        {
            await OnDeleteClick.InvokeAsync(Name);
        }
    }
}
