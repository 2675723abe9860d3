using System.Windows.Forms;

namespace DORLELIO.Licensing
{
    internal class WizardPanel : UserControl
    {
        /// <summary>
        /// The base does nothing; each page overrides it to fill its content and decide whether
        /// Next is enabled.
        /// </summary>
        public virtual void SetPage(ref Button nextStateButton, ref LicenseData data)
        {
            // this function should be overridden
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // WizardPanel
            // 
            this.Name = "WizardPanel";
            this.Size = new System.Drawing.Size(463, 453);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
