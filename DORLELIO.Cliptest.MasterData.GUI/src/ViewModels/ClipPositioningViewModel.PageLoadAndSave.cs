/*
 * Handles the clip-positioning page's load and save round trip and its background picture.
 * LoadPage shows a progress dialog and sends the board; the load, save and exception handlers each
 * close the current progress dialog. On a successful load, the PNG carried as Base64 in the
 * message becomes BoardImage, and ImageId is set. Importing a PNG from disk replaces BoardImage
 * and gives it a fresh ImageId.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Dialogs;
using DORLELIO.Cliptest.Base.GUI.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.DataAccess;
using DORLELIO.Cliptest.MasterData.GUI.Properties;
using System.IO;
using System.Linq;
using DialogResult = System.Windows.Forms.DialogResult;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels;

public partial class ClipPositioningViewModel : PageViewModelBase
{
   /// <summary>
   /// On success, the image bytes are decoded, re-encoded as PNG and loaded into a new BitmapImage.
   /// Both branches close the progress dialog.
   /// </summary>
   private async void OnLoadedPageAsync(DataContainer dataContainer)
   {
      if (ResultCode.ERROR != dataContainer.Result.Code)
      {
         BoardPositioningMessage message;
         // Property-changed notifications stay off while entities are deserialized; the finally
         // block turns them back on even if Deserialize throws.
         EntityBase.SuspendPropertyChangedNotification();
         try
         {
            message = Helper.Deserialize<BoardPositioningMessage>(dataContainer.Data);
         }
         finally
         {
            EntityBase.ResumePropertyChangedNotification();
         }

         var base64 = message.BackgroundImage;
         
         // Convert.FromBase64String throws on input that is not valid Base64, so the image and
         // ImageId are then not set.
         var bmp = Convert.FromBase64String(base64);
         using (var imageStream = new MemoryStream(bmp))
         {
            // Only the first frame is kept. Re-encoding writes the bitmap into a separate stream,
            // so the BitmapImage does not read from imageStream.
            var decoder = new PngBitmapDecoder(imageStream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(decoder.Frames.First());
            var bitmapImage = new BitmapImage();
            using (var outputStream = new MemoryStream())
            {
               bitmapImage = new BitmapImage();
               encoder.Save(outputStream);
               bitmapImage.BeginInit();
               // ToArray copies the bytes into a new stream, which outlives outputStream being
               // disposed.
               bitmapImage.StreamSource = new MemoryStream(outputStream.ToArray());
               bitmapImage.EndInit();
            }
            BoardImage =  bitmapImage;
         }
         ImageId = message.Board.ImageId;
         await CloseCurrentProgressDialog();
      }
      else
      {
         Logger.Log(LogLevels.Error, $"ERROR IN DATACONTAINER:<{dataContainer.Result.Message}>");
         await CloseCurrentProgressDialog();
      }
   }

   /// <summary>
   /// The dialog is closed before the result is checked. On success, the changed flag is reset on
   /// the UI dispatcher.
   /// </summary>
   private async void OnSavedPageAsync(DataContainer dataContainer)
   {
      await CloseCurrentProgressDialog();

      if (ResultCode.ERROR == dataContainer.Result.Code)
      {
         Logger.Log(LogLevels.Error, $"ERROR IN DATACONTAINER:<{dataContainer.Result.Message}>");
      }
      else
      {
         Application.Current.Dispatcher.Invoke(new Action(ResetClipPositioningDataChanged));
      }
   }

   private async void OnCommunicationExceptionAsync(Exception ex)
   {
      await CloseCurrentProgressDialog();
      Logger.Log(LogLevels.Error, ex.Message, ex);
      ShowMessageDialog(Resources.CommunicationExceptionTitle, ex.Message);
   }

   /// <summary>
   /// This returns as soon as the message is sent; nothing is awaited here.
   /// </summary>
   private static async void LoadPage(Board board)
   {
      DialogManager.ShowProgressDialog(Resources.BoardDesignerClipPositioningLoadProgressTitle,
         Resources.BoardDesignerClipPositioningLoadProgressMessage, MainWindow, DialogSize.Small);

      var boardPositioningMessage = new BoardPositioningMessage(board);
      Communication.SendBoardPositioningMessage(ProcessActions.PIBoardDesignerLoadClipPositioning, boardPositioningMessage);
   }

   private async void OnImportBackgroundPictureCmd(object obj)
   {
      // Only one existing .png file can be picked.
      var openFileDialog = new OpenFileDialog {Multiselect = false, CheckFileExists = true, CheckPathExists = true, Filter = Resources.ClipPositioningOpenFileDialogFilterText + "|*.png" };
      if (openFileDialog.ShowDialog() == DialogResult.OK)
      {
         var result = CheckImageFile(openFileDialog.FileName);
         switch (result)
         {
            case CheckImageFileResults.FILE_TOO_BIG:
               // The size message is formatted with the literal 8.
               ShowMessageDialog(Resources.BoardDesignerClipPositioningErrorTitle,$"{string.Format(Resources.BoardDesignerClipPositioningSizeMessage, 8L)}");
               break;
            case CheckImageFileResults.WRONG_FORMAT:
               ShowMessageDialog(Resources.BoardDesignerClipPositioningErrorTitle, Resources.BoardDesignerClipPositioningFormatMessage);
               break;
            case CheckImageFileResults.OK:
               BoardImage = new BitmapImage();
               BoardImage.BeginInit();
               BoardImage.UriSource = new(openFileDialog.FileName);
               // OnLoad reads the whole file at EndInit and then releases it.
               BoardImage.CacheOption = BitmapCacheOption.OnLoad;
               BoardImage.EndInit();

               // A new Guid marks the imported picture as a different image from the loaded one.
               ImageId = Guid.NewGuid();
               break;
         }
      }
      // This is set even when the dialog is cancelled or the file is rejected.
      ClipPositioningDataChanged = true;
   }
}
