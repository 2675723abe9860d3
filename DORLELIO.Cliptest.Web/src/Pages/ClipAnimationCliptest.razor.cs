/*
 * Animates a cable position for a Blazor component: turning the Animate parameter on starts a loop
 * that steps _cablePos, waits AnimationDelay milliseconds and re-renders, and turning it off or
 * disposing the component clears _isAnimating so the loop ends.
 */
using Microsoft.AspNetCore.Components;

namespace DORLELIO.Cliptest.Web.Pages
{
    public partial class ClipAnimationCliptest : ComponentBase, IDisposable
    {
        private bool animate;
        private int animationDelay;
        private string? height;
        private string? width;

        private int _cablePos;
        private bool _isAnimating;

        [Parameter]
        public bool Animate
        {
            get => animate;
            set
            {
                // Only a real change toggles, so setting the same value twice neither starts a
                // second loop nor stops the running one.
                if(animate != value)
                {
                    animate = value;
                    ToggleAnimation();
                }
            }
        }

        [Parameter]
        public int AnimationDelay
        {
            // Negative delays read as 0, since Task.Delay would wait forever on -1 or throw below
            // that.
            get => animationDelay >= 0 ? animationDelay : 0;
            set => animationDelay = value;
        }

        [Parameter]
        public string Height 
        { 
            get => height ?? "150px"; 
            set => height = value; 
        }

        [Parameter]
        public string Width
        {
            get => width ?? "150px";
            set => width = value;
        }

        /// <summary>
        /// Ends any running loop when the component is removed from the page.
        /// </summary>
        public void Dispose()
        {
            // The loop checks this flag after each delay, so it stops after at most one more step.
            _isAnimating = false;
        }

        private async Task ToggleAnimation()
        {
            await InvokeAsync(async () =>
            {
                try
                {
                    _isAnimating = !_isAnimating;

                    while(_isAnimating)
                    {
                        // Counts down one per step and wraps at the bottom, for example 0, -1, …,
                        // -30, then 70, 69 and onward.
                        if (_cablePos <= -30)
                        {
                            _cablePos = 70;
                        }
                        else
                        {
                            _cablePos--;
                        }

                        await Task.Delay(AnimationDelay);
                        await Task.Yield();

                        // Runs inside InvokeAsync, so the re-render happens on the component's
                        // dispatcher.
                        StateHasChanged();
                    }
                }
                catch (Exception)
                {
                }
            });
        }
    }
}
