/*
 * Shows a ConfigModel for inspection in a popup and turns the user's answer into a dialog result.
 * The two commands pass true or false for Window through RadWindowDialogCloser.
 */
using System;
using System.Data.Common;
using System.Windows.Input;
using DORLELIO.PrintProcessor.Base.DataTypes.Settings;
using DORLELIO.PrintProcessor.Configurator.Helper;
using DORLELIO.PrintProcessor.Configurator.Windows;
using Telerik.Windows.Controls;

namespace DORLELIO.PrintProcessor.Configurator.ViewModels.RemoteSettings
{
    /// <summary>Shows the main settings fetched from a remote service before they are taken (Apply) or dropped (Close).</summary>
    public class CheckFurtherViewModel : PopupViewModelBase
    {
        public PopupWindow Window { get; set; }

        public ConfigModel Settings { get; set; }

        /// <summary>
        /// True when Integrated Security is True or SSPI in any case, e.g. "Integrated
        /// Security=sspi". False when the key is missing or holds anything else.
        /// </summary>
        public bool DatabaseIntegratedSecurity =>
            Database.TryGetValue("Integrated Security", out var value) && ("True".Equals(value as string, StringComparison.OrdinalIgnoreCase) || "SSPI".Equals(value as string, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// Empty text when the connection string has no User ID key; the builder looks up keys
        /// without regard to case.
        /// </summary>
        public string DatabaseUser => Database.TryGetValue("User ID", out var value) ? value as string : "";

        /// <summary>
        /// Builds a new parser on each access, so the two properties above read Settings as it is
        /// at that moment; a malformed connection string makes them throw.
        /// </summary>
        private DbConnectionStringBuilder Database => new DbConnectionStringBuilder { ConnectionString = Settings?.DbConnectionString };

        public ICommand ApplyCommand { get; }
        public ICommand CloseCommand { get; }

        public CheckFurtherViewModel()
        {
            ApplyCommand = new DelegateCommand(parameter => RadWindowDialogCloser.SetDialogResult(Window, true));
            CloseCommand = new DelegateCommand(parameter => RadWindowDialogCloser.SetDialogResult(Window, false));
        }
    }
}
