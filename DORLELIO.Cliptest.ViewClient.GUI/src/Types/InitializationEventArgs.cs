using System;
using Telerik.Windows;

namespace DORLELIO.Cliptest.ViewClient.GUI.Types
{
    /// <summary>
    /// Event arguments that carry the current initialization progress state.
    /// </summary>
    public class InitializationEventArgs : EventArgs
	{
        #region - Enums -

        #endregion

        #region - Fields -

        #endregion

        #region - Constructors -

        #endregion

        #region - Destructors -

        #endregion

        #region - Properties -

        /// <summary>
        /// Specifies the initialization progress state.
        /// </summary>
        public InitializationProgressState InitializationProgressState { get; set; }

        #endregion

        #region - Events -

        #endregion

        #region - Methods -

        #endregion
    }
}
