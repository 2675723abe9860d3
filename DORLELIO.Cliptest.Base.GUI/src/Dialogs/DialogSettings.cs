/*
 * Options for a confirmation dialog: its size, the button texts, and whether it has a cancel
 * button.
 */
using DORLELIO.Cliptest.Base.GUI.Enums;

namespace DORLELIO.Cliptest.Base.GUI.Dialogs
{
    public class DialogSettings
    {
        public DialogSize DialogSize { get; set; }

        public string AffirmativeButtonText { get; set; }

        public string NegativeButtonText { get; set; }

        public bool CancelButtonEnabled { get; set; }

        /// <summary>
        /// Each read creates a new instance with only CancelButtonEnabled set, so callers can
        /// change it freely.
        /// </summary>
        public static DialogSettings CancelButton
        {
            get
            {
                return new DialogSettings() { CancelButtonEnabled = true };
            }
        }
    }
}
