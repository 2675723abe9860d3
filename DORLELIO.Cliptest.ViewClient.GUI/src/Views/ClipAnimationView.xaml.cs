/*
 * Drives the clip test and empty test storyboards from events raised by the
 * IOperatorHeaderViewModel in the DataContext. On load the view subscribes to the four start and
 * stop events, then asks the view model to update with its last board status. On unload it
 * unsubscribes. Each handler looks up its storyboard by resource key and skips it when the key is
 * missing or the resource is not a Storyboard. Starting either test stops the inactive storyboard
 * first, and stopping the empty test begins the inactive storyboard again when the last board
 * status is INACTIVE.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views;

/// <summary>
/// Interaction logic for ClipAnimationView.xaml
/// </summary>
public partial class ClipAnimationView : UserControl
{
    #region - Constructors -

    /// <summary>
    /// Initialize the control.
    /// </summary>
    public ClipAnimationView()
    {
        InitializeComponent();
        Loaded += HandleLoaded;
        Unloaded += ViewUnloaded;
    }

    #endregion

    #region - Methods -

    private void ViewUnloaded(object sender, RoutedEventArgs e)
    {
        if (DataContext is IOperatorHeaderViewModel viewModel)
        {
            // Unsubscribes from whatever view model the DataContext holds at unload time.
            viewModel.StopEmptytestAnimation -= HandleStopEmptytestAnimation;
            viewModel.StopCliptestAnimation -= HandleStopCliptestAnimation;
            viewModel.StartCliptestAnimation -= HandleStartCliptestAnimation;
            viewModel.StartEmptytestAnimation -= HandleStartEmptytestAnimation;
        }

        // Removes this handler as well, so the teardown runs only once.
        Unloaded -= ViewUnloaded;
    }

    private void HandleLoaded(object sender, RoutedEventArgs e)
    {
        // Detaching here means the view-model events are subscribed only on the first Loaded, not
        // again if the control is loaded a second time.
        Loaded -= HandleLoaded;

        if (DataContext is IOperatorHeaderViewModel viewModel)
        {
            viewModel.StopEmptytestAnimation += HandleStopEmptytestAnimation;
            viewModel.StopCliptestAnimation += HandleStopCliptestAnimation;
            viewModel.StartCliptestAnimation += HandleStartCliptestAnimation;
            viewModel.StartEmptytestAnimation += HandleStartEmptytestAnimation;
            
            // Runs after the handlers are attached, so any start or stop event the view model
            // raises while applying its last board status reaches this view.
            viewModel.UpdateBoardStatus(viewModel.LastBoardStatus);
        }
    }

    private void HandleStopEmptytestAnimation(object? sender, EventArgs e)
    {
        var cableTestStoryboard = TryFindResource("EmptyTestStoryboard") as Storyboard;

        if (cableTestStoryboard != null)
        {
            cableTestStoryboard.Stop();
        }

        // Only when the board is INACTIVE does the idle animation take over after the empty test
        // stops; otherwise nothing plays.
        if (DataContext is IOperatorHeaderViewModel viewModel && viewModel.LastBoardStatus == Base.DataTypes.Enums.BoardStatus.INACTIVE)
        {
            var inactiveStoryboard = TryFindResource("InactiveStoryboard") as Storyboard;

            inactiveStoryboard?.Begin();
        }
    }

    private void HandleStopCliptestAnimation(object? sender, EventArgs e)
    {
        var testplugStoryboard = TryFindResource("CliptestStoryboard") as Storyboard;

        if (testplugStoryboard != null)
        {
            testplugStoryboard.Stop();
        }
    }

    private void HandleStartEmptytestAnimation(object? sender, EventArgs e)
    {
        var testplugStoryboard = TryFindResource("EmptyTestStoryboard") as Storyboard;
        var inactiveStoryboard = TryFindResource("InactiveStoryboard") as Storyboard;

        // Stopping the inactive storyboard before beginning the test storyboard keeps the two from
        // running at once.
        if (inactiveStoryboard != null)
        {
            inactiveStoryboard.Stop();
        }

        testplugStoryboard?.Begin();
    }

    private void HandleStartCliptestAnimation(object? sender, EventArgs e)
    {
        var cableTestStoryboard = TryFindResource("CliptestStoryboard") as Storyboard;
        var inactiveStoryboard = TryFindResource("InactiveStoryboard") as Storyboard;

        if (inactiveStoryboard != null)
        {
            inactiveStoryboard.Stop();
        }

        cableTestStoryboard?.Begin();
    }

    #endregion
}
