/*
 * Applies clip positions pasted from the clipboard to AvailableClips and backs the page's
 * commands: save, reset, copying settings to another board, and paging through clips. Paste text
 * has one clip per line, with semicolon-separated fields: name, top, left, then optional icon
 * number and icon style. Paging state lives in _currentPage and _clipsPerPage and counts only
 * clips that are visible with both TopIsAbsolute and LeftIsAbsolute set. Each handler that changes
 * the page calls AlignClips afterwards. The command properties have private setters, so only this
 * class can assign them.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Dialogs;
using DORLELIO.Cliptest.Base.GUI.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.DataAccess;
using DORLELIO.Cliptest.MasterData.GUI.Properties;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    public partial class ClipPositioningViewModel : PageViewModelBase
    {
        private void PasteClips(object obj)
        {
            try
            {

                // Lines are split on Environment.NewLine only, so text using a different line
                // ending stays as one line and its extra fields go into the wrong slots.
                var inputStrs = Clipboard.GetText().Split(new[] { Environment.NewLine }, StringSplitOptions.None);
                for (var i = 0; i < inputStrs.Length; i++)
                {
                    var split = inputStrs[i].Split(';');
                    // A line needs at least name, top and left; shorter lines, including empty
                    // ones, are skipped.
                    if (split.Length < 3)
                        continue;
                    var item = AvailableClips.FirstOrDefault(p => p.ClipName == split[0]);
                    // A clip name that matches no available clip is logged at Debug level and
                    // skipped; the rest of the paste still goes on.
                    if (item == null)
                    {
                        Logger.Log(LogLevels.Debug, "Import clip: " + split[0]);
                        continue;
                    }
                    // Parsing uses the current culture, so whether "12.5" or "12,5" parses depends
                    // on the machine; a field that fails to parse leaves that value unchanged.
                    if (double.TryParse(split[1], out var top))
                    {
                        item.Top = top;
                        // Any top other than 0 or -1 makes the clip visible and clears both
                        // absolute flags. For example, "ClipA;12.5;40" sets Top 12.5, makes ClipA
                        // visible, then sets Left 40.
                        if (top != 0 && top != -1)
                        {
                            item.IsVisible = true;
                            item.TopIsAbsolute = false;
                            item.LeftIsAbsolute = false;
                        }
                    }

                    if (double.TryParse(split[2], out var left))
                    {
                        item.Left = left;
                    }

                    if (split.Length <= 3)
                        continue;
                    if (int.TryParse(split[3], out var icon))
                    {
                        item.IconNumber = icon;
                    }

                    // The fifth field must be the name of a FontAwesomeStyle member, otherwise the
                    // style is left as it was.
                    if (split.Length > 4 && Enum.TryParse(typeof(DORLELIO.Library.FontAwesome.WPF.FontAwesomeStyle), split[4], out var iconStyle))
                    {
                        item.IconStyle = (DORLELIO.Library.FontAwesome.WPF.FontAwesomeStyle)iconStyle;
                    }
                }

                // Paging restarts at the first page, because the paste can change how many clips
                // count as positioned.
                _currentPage = 0;
                AlignClips();
                AvailableClips.NotifyChanges();
            }
            catch (Exception ex)
            {
                // An exception is logged, but changes already applied to earlier lines stay in
                // place.
                Logger.Log(LogLevels.Error, ex);
            }

        }
        public ICommand SelectImageCommand { get; private set; }
        private void SelectImage(object obj)
        {
            OnImportBackgroundPictureCmd(obj);
        }
        private bool CanSelectImage(object obj)
        {
            return true;
        }
        public ICommand SaveCommand { get; private set; }
        private void Save(object obj)
        {
            CloneAction(SelectedBoard, true);
        }
        private bool CanSave(object obj)
        {
            // Saving needs a selected board and a non-empty ImageId, which suggests a background
            // image has been chosen.
            return SelectedBoard != null && ImageId != Guid.Empty;
        }
        public ICommand ResetCommand { get; private set; }
        private void Reset(object obj)
        {

            // The clearing lambda is passed as the dialog's action handler, and the dialog has a
            // cancel button. Top and Left are not cleared, only visibility, the absolute flags and
            // the icon settings.
            ShowMessageDialog(Resources.BoardDesignerClipPositioningResetWarningTitle,
                Resources.BoardDesignerClipPositioningResetWarningMessage,
                dialog =>
                {
                    foreach (var item in AvailableClips)
                    {
                        item.IsVisible = false;
                        item.TopIsAbsolute = false;
                        item.LeftIsAbsolute = false;
                        item.IconStyle = null;
                        item.IconNumber = null;
                    }
                },
                null, new DialogSettings() { CancelButtonEnabled = true });
        }

        private bool CanReset(object obj)
        {
            // Reset is enabled as long as any clip still has a flag or icon setting that the reset
            // would clear.
            return AvailableClips.Any(p => p.IsVisible || p.TopIsAbsolute || p.LeftIsAbsolute || p.IconStyle != null || p.IconNumber != null);
        }

        public ICommand ReorderFirstClipsCommand { get; private set; }

        private void ReorderFirstClips(object obj)
        {
            _currentPage = 0;
            AlignClips();
        }

        private bool CanReorderFirstClips(object obj)
        {
            if (AvailableClips == null)
                return false;
            if (!AvailableClips.Any())
                return false;
            return _currentPage > 0;
        }
        public ICommand ReorderPreviousClipsCommand { get; private set; }

        private void ReorderPreviousClips(object obj)
        {
            // CanReorderPreviousClips allows this only when _currentPage > 0, so the page cannot
            // drop below zero through the command.
            _currentPage--;
            AlignClips();
        }

        private bool CanReorderPreviousClips(object obj)
        {
            if (AvailableClips == null)
                return false;
            if (!AvailableClips.Any())
                return false;
            return _currentPage > 0;
        }
        public ICommand ReorderNextClipsCommand { get; private set; }

        private void ReorderNextClips(object obj)
        {
            _currentPage++;
            AlignClips();
        }

        private bool CanReorderNextClips(object obj)
        {
            if (AvailableClips == null)
                return false;
            if (!AvailableClips.Any())
                return false;
            if (_clipsPerPage == 0)
                return false;
            // Example with _clipsPerPage 3: with 7 counted clips the remainder is 1, so the
            // command is enabled while _currentPage <= 2; with 6 clips it is enabled while
            // _currentPage <= 1.
            if (AvailableClips.Count(p => p.LeftIsAbsolute && p.TopIsAbsolute && p.IsVisible) % _clipsPerPage > 0)
                return AvailableClips.Count(p => p.LeftIsAbsolute && p.TopIsAbsolute && p.IsVisible) / _clipsPerPage >= _currentPage;
            return AvailableClips.Count(p => p.LeftIsAbsolute && p.TopIsAbsolute && p.IsVisible) / _clipsPerPage > _currentPage;
        }
        public ICommand ReorderLastClipsCommand { get; private set; }
        private void ReorderLastClips(object obj)
        {
            // The same 7 clips give 7/3 = 2, and the remainder raises it to 3; 6 clips give 2. The
            // division relies on CanReorderLastClips having rejected _clipsPerPage == 0.
            _currentPage = AvailableClips.Count(p => p.LeftIsAbsolute && p.TopIsAbsolute && p.IsVisible) / _clipsPerPage;
            if (AvailableClips.Count(p => p.LeftIsAbsolute && p.TopIsAbsolute && p.IsVisible) % _clipsPerPage > 0)
                _currentPage++;
            AlignClips();
        }
        private bool CanReorderLastClips(object obj)
        {
            if (AvailableClips == null)
                return false;
            if (!AvailableClips.Any())
                return false;
            if (_clipsPerPage == 0)
                return false;

            if (AvailableClips.Count(p => p.LeftIsAbsolute && p.TopIsAbsolute && p.IsVisible) % _clipsPerPage > 0)
                return AvailableClips.Count(p => p.LeftIsAbsolute && p.TopIsAbsolute && p.IsVisible) / _clipsPerPage >= _currentPage;
            return AvailableClips.Count(p => p.LeftIsAbsolute && p.TopIsAbsolute && p.IsVisible) / _clipsPerPage > _currentPage;
        }
        public ICommand CopySettingsToOtherBoardCommand { get; private set; }
        private void CopySettingsToOtherBoard(object obj)
        {
            // The dialog is offered every board of the current master data except the selected
            // one; CloneClipPositioningDialog_ActionHandler handles its result.
            var dialog = new CloneClipPositioningDialogViewModel(SelectedBoard, CurrentMasterData.Boards.Where(p => p != SelectedBoard))
            {
                ViewName = Resources.BoardDesignerClipPositioningDialogTitle
            };
            DialogManager.ShowDialog(dialog, MainWindow, CloneClipPositioningDialog_ActionHandler, null, DialogSize.Small);
        }

        private bool CanCopySettingsToOtherBoard(object obj)
        {
            // Copying is blocked while ClipPositioningDataChanged is set, so unsaved edits cannot
            // be copied.
            return !ClipPositioningDataChanged && SelectedBoard != null && ImageId != Guid.Empty;
        }
        public ICommand QuickPositioningCommand { get; private set; }
    }
}
