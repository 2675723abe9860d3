/*
 * Blazor code-behind for a page that manages update packages: it lists the versions found in
 * UpdateFolder, uploads and packages new ones, downloads, deletes, backs up and applies them. On
 * initialization it copies the folder parameters and the logger onto UpdateHelper, before any
 * handler runs. Applying an update is two steps: ShowQuestionWindow records the chosen grid row,
 * and UpdateCommandHandler then passes that row to UpdateHelper.Update.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using System.IO.Compression;
using Telerik.SvgIcons;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using DORLELIO.Library.BlazorComponents.Updates.Logic;
using Telerik.Blazor.Components;
using Microsoft.Extensions.Logging;
using System.Collections.ObjectModel;

namespace DORLELIO.Library.BlazorComponents.Updates
{
    public partial class Update
    {
        public string SaveUrl => ToAbsoluteUrl("api/upload/save");
        public string RemoveUrl => ToAbsoluteUrl("api/upload/remove");

        /// <summary>
        /// BaseUri is concatenated with no separator, so callers pass relative paths without a
        /// leading slash.
        /// </summary>
        public string ToAbsoluteUrl(string url)
        {
            return NavMgr!.BaseUri + url;
        }

        /// <summary>
        /// Passed to CreateUpdateFromUpload as the version of the package built from the uploaded
        /// files.
        /// </summary>
        private string version { get; set; }

        [Parameter]
        public string TempFolder { get; set; }
        [Parameter]
        public string UpdateFolder { get; set; }
        [Parameter]
        public string UploadFolder { get; set; }

        [Parameter]
        public string ConfigurationFolder { get; set; }

        [Parameter]
        public string AuthorizedRoleName { get; set; }


        [Inject]
        ILogger<object> Logger { get; set; } = null!;

        [Inject]
        IHttpContextAccessor httpContextAccessor { get; set; } = null!;

        [Inject]
        AuthenticationStateProvider AuthenticationStateProvider { get; set; } = null!;

        [Inject]
        NavigationManager NavMgr { get; set; } = null!;

        ObservableCollection<UpdateInfo> Updates;
        string PopupContent;

        protected override async Task OnInitializedAsync()
        {
            Updates = new ObservableCollection<UpdateInfo>(UpdateHelper.GetAvailableVersions(UpdateFolder));
            UpdateHelper.UpdateFolder = UpdateFolder;
            UpdateHelper.UploadFolder = UploadFolder;
            UpdateHelper.Logger = Logger;

            // The updater executable is expected in an Updater folder under the application's base
            // directory; whether it exists sets updatePossible and chooses which PopupContent text
            // is shown.
            var updaterApp = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Updater", "DORLELIO.Service.Updater.exe");

            updatePossible = File.Exists(updaterApp);
            PopupContent = updatePossible ? $"Update application found ({Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Updater", "DORLELIO.Service.Updater.exe")}).{Environment.NewLine} Please confirm to update" : $"Update application not found in " + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Updater", "DORLELIO.Service.Updater.exe");
        }

        UpdateInfo selectedUpdate;

        /// <summary>
        /// Closes the confirmation, waits 500 ms, then starts Update on a separate task without
        /// awaiting it, so the handler returns while the update is still running.
        /// </summary>
        async Task UpdateCommandHandler()
        {
            CloseQuestionWindow();
            await Task.Delay(500);

            Task.Factory.StartNew(new Action(() =>
            {
                UpdateHelper.Update(selectedUpdate);
            }));
        }

        bool updatePossible { get; set; }

        #region windows

        bool isVisible { get; set; }

        public void ShowWindow()
        {
            // CleanupUploads runs on UploadFolder each time before the upload dialog becomes
            // visible.
            UpdateHelper.CleanupUploads(UploadFolder);
            isVisible = true;
        }
        public void CloseWindow()
        {
            isVisible = false;
        }

        bool isQuestionVisible { get; set; }
        public void ShowQuestionWindow(GridCommandEventArgs args)
        {
            // selectedUpdate keeps the row chosen here until UpdateCommandHandler applies it after
            // confirmation.
            selectedUpdate = (args.Item as UpdateInfo)!;
            isQuestionVisible = true;
        }
        public void CloseQuestionWindow()
        {
            isQuestionVisible = false;
        }

        #endregion

        public bool IsCreatingBackup { get; set; }

        public async Task BackupCommandHandler()
        {
            // IsCreatingBackup stays true while Backup runs on a thread-pool thread.
            IsCreatingBackup = true;

            await Task.Run(new Action(() =>
            {
                var backup = UpdateHelper.Backup(ConfigurationFolder, TempFolder, UpdateFolder);
                // The new backup is added through InvokeAsync because Updates is changed from the
                // thread-pool thread.
                InvokeAsync(() => Updates.Add(backup));
            }));
            IsCreatingBackup = false;
        }

        async Task DownloadCommandHandler(GridCommandEventArgs args)
        {
            var updateInfo = args.Item as UpdateInfo;
            FileInfo fileName = new FileInfo(updateInfo.PathToUpdateFile);
            // Only the file name goes into the download URL; forceLoad true makes the browser
            // issue a full request instead of in-app navigation.
            NavMgr.NavigateTo(ToAbsoluteUrl("api/upload/download/" + fileName.Name), true);
        }

        async Task UploadCommandHandler()
        {
            ShowWindow();
        }

        async Task DeleteCommandHandler(GridCommandEventArgs args)
        {
            var updateInfo = args.Item as UpdateInfo;
            // The row leaves the grid only when Delete reports success.
            if (UpdateHelper.Delete(updateInfo))
            {
                Updates.Remove(updateInfo);
            }
        }

        async Task CreateUpdateCommandHandler()
        {
            // The package is built from the uploaded files under the current version, added to the
            // list, and the upload window is then closed.
            var updateInfo = UpdateHelper.CreateUpdateFromUpload(version, ConfigurationFolder, TempFolder, UploadFolder, UpdateFolder);
            Updates.Add(updateInfo);
            CloseWindow();
        }

    }
}
