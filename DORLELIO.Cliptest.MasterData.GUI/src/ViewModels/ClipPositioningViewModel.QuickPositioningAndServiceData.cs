/*
 * Handles quick placement of clips on a board grid, JSON export and import of the selected board's
 * properties, and rebuilding the clip view models that the page shows. QuickPositioning takes the
 * hovered clip, turns the mouse position into cell units, and marks the positioning data as
 * changed. Page_DataIn sends export and import requests to async handlers that write or read a
 * JSON file at the path in the container's first parameter. An import replaces SelectedBoard and
 * then rebuilds AvailableClips through ApplyClipsToAvailables.
 */
using Microsoft.Xaml.Behaviors;

using Newtonsoft.Json;

using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Library.FontAwesome.WPF;

using System;
using System.Windows;
using System.Windows.Input;
using System.IO;
using System.Linq;

using Telerik.Windows.Controls;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    public partial class ClipPositioningViewModel : PageViewModelBase
    {
        #region Protected fields

        #endregion

        #region Protected properties

        #endregion

        #region Commands
        private void QuickPositioning(object b)
        {
            try
            {
                // Among the clips under the mouse, this picks the one with the lowest ZIndex,
                // because OrderBy sorts ascending.
                _MouseOverDragableItem = AvailableClips.OrderBy(c => c.ZIndex).FirstOrDefault(c => c.IsMouseOver);

                if (_MouseOverDragableItem == null)
                {
                    Logger.Log(LogLevels.Fatal, "_somethingIsDragged is null", LogDestination.Logger);
                    return;
                }

                // The command parameter must be the IInputElement that the position is measured
                // against; a failed cast is caught and logged below.
                var point = Mouse.GetPosition((IInputElement)b);
                _MouseOverDragableItem.IsSelected = true;
                _IsMouseDown = true;

                // Apply the selected style to a clip that is not placed yet
                if (_MouseOverDragableItem.Top < 0 && ApplyStyleOnQuickPositioning)
                {
                    // A negative Top marks an unplaced clip, since ApplyClipsToAvailables moves
                    // such clips to -1.
                    _MouseOverDragableItem.IconNumber = SelectedIcon.Number;
                    _MouseOverDragableItem.IconStyle = SelectedIconStyle;
                }

                // The X offset adds the movement since the last recorded _TempX, then centres the
                // item over a cell in cell units. With _OfsX 130, item width 40 and cell width 20,
                // Left is (130 - 10) / 20 = 6.
                _OfsX += point.X - _TempX;
                _MouseOverDragableItem.Left = (_OfsX - (_DragableItemWidth - _CellWidth) / 2d) / _CellWidth;
                _MouseOverDragableItem.LeftIsAbsolute = false;
                _TempX = point.X;

                // The Y axis works the same way, using the cell and item heights.
                _OfsY += point.Y - _TempY;
                _MouseOverDragableItem.Top = (_OfsY - (_DragableItemHeight - _CellHeight) / 2d) / _CellHeight;
                _MouseOverDragableItem.TopIsAbsolute = false;
                _TempY = point.Y;

                // The selected flag is only set while this method runs.
                _MouseOverDragableItem.IsSelected = false;

                // Hide the item if it is above the board
                if (_MouseOverDragableItem.Top < 0)
                {
                    // A clip placed above the board is hidden, but its negative Top is kept.
                    _MouseOverDragableItem.IsVisible = false;
                }

                UpdateIconStyle();
                _IsMouseDown = false;
                _MouseOverDragableItem = null;

                ClipPositioningDataChanged = true;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.Logger);
            }
        }

        private bool QuickPositioning_CanExecute(object arg)
        {
            // Quick positioning can always run.
            return true;
        }

        private void DORLELIOControl_ExceptionOccured(object sender, Base.Events.ExceptionOccuredEventArgs e)
        {
            // Only exceptions from board export and import are forwarded; all other actions are
            // ignored.
            switch (e.ProcessAction)
            {
                case ProcessActions.ExportSelectedBoardProperties:
                case ProcessActions.ImportSelectedBoardProperties:
                    OnCommunicationExceptionAsync(e.Exception);
                    break;
            }
        }

        private void Page_DataIn(object sender, Base.Events.DataExchangeEventArgs e)
        {
            // Only the two board property actions are handled here; other process actions do
            // nothing.
            switch (e.DataContainer.ProcessAction)
            {
                case ProcessActions.ExportSelectedBoardProperties:
                    DataIn_ExportSelectedBoardProperties(e.DataContainer);
                    break;
                case ProcessActions.ImportSelectedBoardProperties:
                    DataIn_ImportSelectedBoardProperties(e.DataContainer);
                    break;
            }
        }

        /// <summary>
        /// The method is async void, so every failure must be caught here, since none can reach the
        /// caller. The target path comes from Parameters[0], and an existing file is overwritten.
        /// </summary>
        private async void DataIn_ExportSelectedBoardProperties(DataContainer dataContainer)
        {
            try
            {
                string json = JsonConvert.SerializeObject(SelectedBoard, Formatting.Indented, JsonHelper.JsonSerializerSettings);
                await File.WriteAllTextAsync(dataContainer.Parameters[0].Value.ToString(), json);
            }
            catch (Exception ex)
            {
                Logger.Log(Base.DataTypes.Enums.LogLevels.Error, ex, LogDestination.Logger | LogDestination.Gui);
            }
        }

        private async void DataIn_ImportSelectedBoardProperties(DataContainer dataContainer)
        {
            try
            {
                string json = await File.ReadAllTextAsync(dataContainer.Parameters[0].Value.ToString());
                // If deserialization returns null, the current board is kept, but the clip list is
                // still rebuilt from it.
                var importedBoard = JsonConvert.DeserializeObject<Board>(json, JsonHelper.JsonDeserializerSettings);
                if (importedBoard != null)
                {
                    SelectedBoard = importedBoard;
                }
                ApplyClipsToAvailables();
            }
            catch (Exception ex)
            {
                Logger.Log(Base.DataTypes.Enums.LogLevels.Error, ex, LogDestination.Logger | LogDestination.Gui);
            }
        }

        #endregion
        #region Public methods

        #endregion

        #region Protected methods
        /// <summary>
        /// The list is rebuilt with change notifications suspended, in LED order, and one batched
        /// notification is sent at the end. A clip whose Top is exactly 0 counts as unplaced and is
        /// moved to -1. Every other clip becomes visible and uses coordinates relative to the
        /// cells.
        /// </summary>
        private void ApplyClipsToAvailables()
        {
            AvailableClips.SuspendCollectionChangeNotification();
            AvailableClips.Clear();

            foreach (Clip clip in SelectedBoard.Clips.OrderBy(c => c.LED))
            {
                var clipViewModel = new PositioningClipViewModel(clip, ImageLayoutContentType, Icons, IconStyles, UpdateIconStyle);
                if (clipViewModel.Top == 0)
                {
                    clipViewModel.Top = -1;
                }
                else
                {
                    clipViewModel.IsVisible = true;
                    clipViewModel.TopIsAbsolute = false;
                    clipViewModel.LeftIsAbsolute = false;
                }
                AvailableClips.Add(clipViewModel);
            }

            // The counter is reset to zero on each rebuild.
            _ClipsLoadMissingthreadsCount = 0;

            // Icon styles are refreshed before the batched notification, so the view sees the
            // final styles.
            UpdateIconStyle();

            AvailableClips.NotifyChanges();
        }

        /// <summary>
        /// Creates the commands and must be called only once in its life cycle.
        /// </summary>
        private void SetupCommands()
        {
            // Each call replaces every command instance, which is why this must run only once.
            ResetCommand = new RelayCommand(Reset, CanReset);
            SaveCommand = new RelayCommand(Save, CanSave);
            ReorderNextClipsCommand = new RelayCommand(ReorderNextClips, CanReorderNextClips);
            CtrlCCommand = new RelayCommand(CtrlCCommandExecute);
            CtrlVCommand = new RelayCommand(PasteClips);
            SelectImageCommand = new RelayCommand(SelectImage, CanSelectImage);
            CopySettingsToOtherBoardCommand = new RelayCommand(CopySettingsToOtherBoard, CanCopySettingsToOtherBoard);
            QuickPositioningCommand = new RelayCommand(QuickPositioning, QuickPositioning_CanExecute);
            ReorderFirstClipsCommand = new RelayCommand(ReorderFirstClips, CanReorderFirstClips);
            ReorderLastClipsCommand = new RelayCommand(ReorderLastClips, CanReorderLastClips);
            ReorderPreviousClipsCommand = new RelayCommand(ReorderPreviousClips, CanReorderPreviousClips);
        }

        private void ApplyImageLayoutContentType(ImageLayoutContentType contentType)
        {
            // A null collection means there is nothing to update yet. Otherwise every existing
            // clip view model gets the new content type.
            if (AvailableClips == null)
                return;

            foreach (var clipViewModel in AvailableClips)
            {
                clipViewModel.ImageLayoutContentType = contentType;
            }
        }

        #endregion
    }
}
