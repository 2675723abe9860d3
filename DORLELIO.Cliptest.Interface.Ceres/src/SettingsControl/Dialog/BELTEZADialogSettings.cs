/*
 * Holds the options for a dialog: button captions, color scheme, show and hide animation, a
 * maximum body height, a cancellation token and two font sizes, with defaults set in the
 * constructor.
 */
using System.Threading;

namespace DORLELIO.Cliptest.Interface.Ceres.SettingsControl.Dialog
{
    public class BELTEZADialogSettings
    {
        public BELTEZADialogSettings()
        {
            this.AffirmativeButtonText = "OK";
            this.NegativeButtonText = "Cancel";
            this.ColorScheme = MetroDialogColorScheme.Theme;

            this.AnimateShow = this.AnimateHide = true;
            // The body height and both font sizes start as NaN rather than a number, and the token
            // starts as CancellationToken.None, which is never cancelled.
            this.MaximumBodyHeight = double.NaN;
            this.CancellationToken = System.Threading.CancellationToken.None;
            this.DialogTitleFontSize = double.NaN;
            this.DialogMessageFontSize = double.NaN;
        }

        public string AffirmativeButtonText { get; set; }
        public string NegativeButtonText { get; set; }
        public MetroDialogColorScheme ColorScheme { get; set; }
        public bool AnimateShow { get; set; }
        public bool AnimateHide { get; set; }
        public double MaximumBodyHeight { get; set; }
        public CancellationToken CancellationToken { get; set; }
        public double DialogTitleFontSize { get; set; }
        public double DialogMessageFontSize { get; set; }

    }
}
