/*
 * Plays storyboards stored as resources when the AnimationViewModel held in DataContext raises
 * start and stop events. On load the view subscribes four handlers and then asks the view model to
 * reapply its last board status, so the animation matches the current state. On unload it removes
 * the same four handlers. Starting either test animation first stops the arrow storyboard, and
 * stopping the empty-test animation replays the arrow only when the last status is Warn. Each
 * storyboard is looked up by key at call time and skipped if it is not found.
 */
using System.Windows.Controls;
using System.Windows;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels;
using System;
using System.Windows.Media.Animation;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views
{
    /// <summary>
    /// Interaction logic for AnimationView.xaml<br></br>
    /// </summary>
    public partial class AnimationView : UserControl
    {
        public AnimationView()
        {
            this.InitializeComponent();

            // Both handlers detach themselves on their first run, so the view-model subscriptions
            // are made and removed at most once per instance of this control.
            this.Loaded += this.AnimationView_Loaded;
            this.Unloaded += this.AnimationView_Unloaded;
        }

        private void AnimationView_Unloaded(object sender, RoutedEventArgs e)
        {
            this.Unloaded -= this.AnimationView_Unloaded;

            // Remove the handlers so this window can be garbage collected.
            // Otherwise the eventrouter would keep references to the window preventing it's closing.
            var viewModel = DataContext as AnimationViewModel;
            if (viewModel is not null)
            {
                viewModel.StartCliptestAnimation -= this.StartCliptestAnimation;
                viewModel.StopCliptestAnimation -= this.StopCliptestAnimation;

                viewModel.StartEmptytestAnimation -= this.StartEmptytestAnimation;
                viewModel.StopEmptytestAnimation -= this.StopEmptytestAnimation;
            }
        }

        private void AnimationView_Loaded(object sender, RoutedEventArgs e)
        {
            this.Loaded -= this.AnimationView_Loaded;

            var viewModel = this.DataContext as AnimationViewModel;
            // Returning here leaves no subscriptions. Loaded is already detached, so a view model
            // assigned later is not handled by this view.
            if (viewModel is null)
            {
                return;
            }

            viewModel.StartCliptestAnimation += this.StartCliptestAnimation;
            viewModel.StopCliptestAnimation += this.StopCliptestAnimation;

            viewModel.StartEmptytestAnimation += this.StartEmptytestAnimation;
            viewModel.StopEmptytestAnimation += this.StopEmptytestAnimation;

            // The handlers are attached before this call, so any start or stop event it raises for
            // the stored status reaches this view.
            viewModel.UpdateBoardStatus(viewModel.LastBoardStatus);
        }

        private void StopEmptytestAnimation(object? sender, EventArgs e)
        {
            //Stops the empty animation and moves the arrow back to it's starting position.

            var emptyTestStoryboard = TryFindResource("SB_EmptyTestAnimation") as Storyboard;
            if (emptyTestStoryboard is not null)
            {
                emptyTestStoryboard.Stop();
            }

            var viewModel = this.DataContext as AnimationViewModel;
            // The arrow is replayed only for Warn. For any other status, or without a view model,
            // the empty-test storyboard just stops.
            if (viewModel is null || viewModel.LastBoardStatus != BoardStatus.Warn)
            {
                return;
            }

            var arrowStoryboard = TryFindResource("SB_ArrowTranslation") as Storyboard;
            if (arrowStoryboard is null)
            {
                return;
            }

            // Begin plays the arrow storyboard from its start.
            arrowStoryboard.Begin();
        }

        private void StopCliptestAnimation(object? sender, EventArgs e)
        {
            //Stops the dimming of the current teststep.

            var blinkStoryboard = TryFindResource("SB_CliptestStatusBlink") as Storyboard;
            // A missing blink storyboard leaves nothing to stop.
            if (blinkStoryboard is null)
            {
                return;
            }

            blinkStoryboard.Stop();

        }

        private void StartEmptytestAnimation(object? sender, EventArgs e)
        {
            //Starts the animation that shows that the teststep was successfully executed and moved to next teststep.

            var arrowStoryboard = TryFindResource("SB_ArrowTranslation") as Storyboard;
            // Stopping the arrow storyboard clears its animated values, so the arrow is back at
            // its base position before the empty-test storyboard begins.
            if (arrowStoryboard is not null)
            {
                arrowStoryboard.Stop();
            }

            var emptyTestStoryboard = TryFindResource("SB_EmptyTestAnimation") as Storyboard;
            if (emptyTestStoryboard is null)
            {
                return;
            }

            emptyTestStoryboard.Begin();
        }

        private void StartCliptestAnimation(object? sender, EventArgs e)
        {
            //Starts the dimming/blinking animation to show the current teststep.

            var arrowStoryboard = TryFindResource("SB_ArrowTranslation") as Storyboard;
            // As in the empty-test start, the arrow storyboard is stopped first so its animated
            // values are removed while the blink runs.
            if (arrowStoryboard is not null)
            {
                arrowStoryboard.Stop();
            }

            var blinkStoryboard = TryFindResource("SB_CliptestStatusBlink") as Storyboard;
            if (blinkStoryboard is null)
            {
                return;
            }

            blinkStoryboard.Begin();
        }
    }
}
