/*
 * Narrows the shared clip exchange view model to one that always hands its base a fixed third
 * argument of true alongside the caller's description and clips.
 */
using System.Collections.ObjectModel;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.GUI.Windows;
using DORLELIO.Cliptest.MasterData.GUI.Properties;
using DORLELIO.Library.WPF.Localization;
using Telerik.Windows.Controls;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    /// <summary>
    /// Adds no members; all behavior comes from the base class.
    /// </summary>
    public class ClipSelectionMasterDataViewModel : ClipExchangeViewModelBase
    {
        #region Konstruktoren

        /// <summary>
        /// Always passes true, so clips shown here come from master data.
        /// </summary>
        public ClipSelectionMasterDataViewModel(string description, ObservableCollection<Clip> clips)
            : base(description, clips, true)
        {
        }

        /// <summary>
        /// Runs the base parameterless constructor, so no description or clips are passed in here.
        /// </summary>
        public ClipSelectionMasterDataViewModel()
        {
        }

        #endregion Konstruktoren
    }
}
