/*
 * Loads master data when the page starts, stamps every clip with its board's title, gathers all
 * clips into one collection and builds one view model per clip to test. The work runs on a pool
 * thread. Re-rendering goes through UpdateUi, which runs on success, on failure and on tab
 * changes.
 */
using Microsoft.AspNetCore.Components;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Cliptest.Web.Data;
using DORLELIO.Cliptest.Web.Shared;
using Telerik.Blazor;
using Task = System.Threading.Tasks.Task;

namespace DORLELIO.Cliptest.Web.Pages;

[Route("/masterdata")]
public partial class Masterdata
{
    [CascadingParameter(Name = "MainLayout")]
    public MainLayout MainLayout { get; set; }

    private bool IsLoading = false;

    private MasterData _masterdata;
    public ExtendedObservableCollection<Base.DataTypes.Clip> Clips;
    public ExtendedObservableCollection<ClipToTestViewModel> ClipsToTest;

    protected override async Task OnInitializedAsync()
    {
        // StartNew with an async void delegate completes at the first await inside LoadMasterdata,
        // so initialization does not wait for the data; the page re-renders later through
        // UpdateUi.
        await Task.Factory.StartNew(LoadMasterdata);
    }

    private async void LoadMasterdata()
    {
        IsLoading = true;

        try
        {
        await Task.Run(async () =>
        {
            _masterdata = StaticProcessor.GetInstance().GetMasterData();

            foreach (var board in _masterdata.Boards)
            {
                string boardName = board.Title;
                Parallel.ForEach(board.Clips, (clip) =>
                {
                    // Titles must be set before the lookup below, which copies a clip's Board into
                    // each view model.
                    clip.Board = boardName;
                });
            }

            Clips = new ExtendedObservableCollection<Base.DataTypes.Clip>(_masterdata.Boards.SelectMany(b => b.Clips));

            ClipsToTest = new ExtendedObservableCollection<ClipToTestViewModel>();
            foreach (var clipToTest in _masterdata.ClipsToTest)
            {
                var newViewModel = new ClipToTestViewModel
                {
                    Led = clipToTest.Clip.LED,
                    Variant = clipToTest.Variant.Name
                };
                
                // Matching is by clip id across all boards; with no match Board stays null, and
                // with duplicate ids the first match wins.
                newViewModel.Board = Clips.FirstOrDefault(c => c.Id == clipToTest.Clip.Id)?.Board;

                ClipsToTest.Add(newViewModel);
            }

            await InvokeAsync(() =>
            { 
                IsLoading = false;
                ; });

            UpdateUi();
        });
        }
        catch (Exception)
        {
            // Clearing the flag here stops the page from showing loading forever when fetching or
            // mapping throws.
            IsLoading = false;
            UpdateUi();
        }
    }

    private async void TabChangedHandler(string newIndex)
    {
        UpdateUi();
    }

    private async void UpdateUi()
    {
        // StateHasChanged must run on the component's dispatcher, so calls from pool threads are
        // marshalled through InvokeAsync.
        await this.InvokeAsync(() =>
        {
            try
            {
                this.StateHasChanged();
            }
            catch (Exception ex)
            {
            }
        });
    }
}
