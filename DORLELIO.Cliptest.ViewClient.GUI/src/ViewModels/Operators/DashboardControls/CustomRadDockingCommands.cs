using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Docking;
using System.Runtime.CompilerServices;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DashboardControls
{
    /// <summary>
    /// Specifies identifiers for commands that manipulate RadDocking controls.
    /// </summary>
    public static class CustomRadDockingCommands
    {
        #region Own Commands

        /// <summary>
        /// Created on first access through the property below.
        /// </summary>
        private static RoutedUICommand closeAllPanesButThisCommand;

        /// <summary>
        /// Gets the CloseAllPanesButThis Command specification (can be attached to your own Controls).
        /// </summary>
        public static RoutedUICommand CloseAllPanesButThisCommand
        {
            get
            {
                // Lazy creation hands the same instance to both the static constructor and any
                // XAML binding. This lets the class command binding match commands raised from
                // controls.
                if (closeAllPanesButThisCommand == null)
                {
                    closeAllPanesButThisCommand = new RoutedUICommand(@"CloseAllPanesButThis", @"CloseAllPanesButThis", typeof(CustomRadDockingCommands));
                }

                return closeAllPanesButThisCommand;
            }
        }

        #endregion

        #region Registration of Own Commands

        /// <summary>
        /// Initializes static members of the <see cref="CustomRadDockingCommands"/> class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static CustomRadDockingCommands()
        {
            // Interconnect Command with its CommandBinding Executor
            CommandManager.RegisterClassCommandBinding(typeof(RadDocking), new CommandBinding(CloseAllPanesButThisCommand, OnCloseAllPanesButThis, OnCloseAllPanesButThisCanExecute));
        }

        /// <summary>
        /// The class binding runs this for every RadDocking instance. The sender is the RadDocking
        /// that received the routed command.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OnCloseAllPanesButThis(object sender, ExecutedRoutedEventArgs e)
        {
        }

        /// <summary>
        /// The class binding queries this for every RadDocking instance before the command runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OnCloseAllPanesButThisCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
        }

        #endregion
    }
}
