/*
 * Welcome page of the wizard: SetPage loads the welcome rich text and enables the next button at
 * once, since this page asks for no input.
 */
using System.Windows.Forms;
using DORLELIO.Licensing.Properties;

namespace DORLELIO.Licensing
{
    internal partial class WizardPanelWelcome : WizardPanel
    {
        public WizardPanelWelcome()
        {
            InitializeComponent();
        }      

        public override void SetPage(ref Button nextStateButton, ref LicenseData data)
        {
            richTextBoxDescription.Rtf = Resources.RtfWelcome;

            nextStateButton.Enabled = true;
        }
    }
}
