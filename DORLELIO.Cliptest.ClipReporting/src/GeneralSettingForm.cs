/*
 * Edits two application settings, the error-log folder and the UI language, and writes them back
 * to the shared Frm_Main.Config object. On load the stored path goes into both the text box and
 * the errorLogPath field, and the language list is filled. The folder button updates both of
 * these, but Save reads only the field, never the text box. Save logs the path change, stores the
 * path and the chosen culture's LCID in Config, and persists them through Helper.SaveSettings.
 * Cancel asks for confirmation and logs before closing.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using DORLELIO.Cliptest.ClipReporting.My.Resources;

namespace DORLELIO.Cliptest.ClipReporting
{
    [DesignerGenerated()]
    public class GeneralSettingForm : Form
    {

        // Das Formular überschreibt den Löschvorgang, um die Komponentenliste zu bereinigen.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // components stays null when the designer added no components, and base.Dispose
                // still runs in the finally block if disposing them throws.
                if (disposing && components is object)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        // Wird vom Windows Form-Designer benötigt.
        private IContainer components;

        // Hinweis: Die folgende Prozedur ist für den Windows Form-Designer erforderlich.
        // Das Bearbeiten ist mit dem Windows Form-Designer möglich.  
        // Das Bearbeiten mit dem Code-Editor ist nicht möglich.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneralSettingForm));
            gbxErrorlog = new GroupBox();
            btnSelectErrorlogPath = new Button();
            btnSelectErrorlogPath.Click += new EventHandler(btnSelectErrorlogPath_Click);
            lblErrorlog = new Label();
            txtErrorlogPath = new TextBox();
            btnSave = new Button();
            btnSave.Click += new EventHandler(btnSave_Click);
            btnCancel = new Button();
            btnCancel.Click += new EventHandler(btnCancel_Click);
            grpLanguage = new GroupBox();
            LanguageComboBox = new ComboBox();
            lblLanguage = new Label();
            gbxErrorlog.SuspendLayout();
            grpLanguage.SuspendLayout();
            SuspendLayout();
            // 
            // gbxErrorlog
            // 
            resources.ApplyResources(gbxErrorlog, "gbxErrorlog");
            gbxErrorlog.Controls.Add(btnSelectErrorlogPath);
            gbxErrorlog.Controls.Add(lblErrorlog);
            gbxErrorlog.Controls.Add(txtErrorlogPath);
            gbxErrorlog.Name = "gbxErrorlog";
            gbxErrorlog.TabStop = false;
            // 
            // btnSelectErrorlogPath
            // 
            resources.ApplyResources(btnSelectErrorlogPath, "btnSelectErrorlogPath");
            btnSelectErrorlogPath.Name = "btnSelectErrorlogPath";
            btnSelectErrorlogPath.UseVisualStyleBackColor = true;
            // 
            // lblErrorlog
            // 
            resources.ApplyResources(lblErrorlog, "lblErrorlog");
            lblErrorlog.Name = "lblErrorlog";
            // 
            // txtErrorlogPath
            // 
            resources.ApplyResources(txtErrorlogPath, "txtErrorlogPath");
            txtErrorlogPath.Name = "txtErrorlogPath";
            // 
            // btnSave
            // 
            resources.ApplyResources(btnSave, "btnSave");
            btnSave.Name = "btnSave";
            btnSave.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            resources.ApplyResources(btnCancel, "btnCancel");
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Name = "btnCancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // grpLanguage
            // 
            grpLanguage.Controls.Add(LanguageComboBox);
            grpLanguage.Controls.Add(lblLanguage);
            resources.ApplyResources(grpLanguage, "grpLanguage");
            grpLanguage.Name = "grpLanguage";
            grpLanguage.TabStop = false;
            // 
            // LanguageComboBox
            // 
            LanguageComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            LanguageComboBox.FormattingEnabled = true;
            resources.ApplyResources(LanguageComboBox, "LanguageComboBox");
            LanguageComboBox.Name = "LanguageComboBox";
            LanguageComboBox.Sorted = true;
            // 
            // lblLanguage
            // 
            resources.ApplyResources(lblLanguage, "lblLanguage");
            lblLanguage.Name = "lblLanguage";
            // 
            // GeneralSettingForm
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            Controls.Add(grpLanguage);
            Controls.Add(btnCancel);
            Controls.Add(btnSave);
            Controls.Add(gbxErrorlog);
            Name = "GeneralSettingForm";
            Load += new EventHandler(GeneralSettingForm_Load);
            gbxErrorlog.ResumeLayout(false);
            gbxErrorlog.PerformLayout();
            grpLanguage.ResumeLayout(false);
            grpLanguage.PerformLayout();
            ResumeLayout(false);
        }

        internal virtual GroupBox gbxErrorlog { get; set; }

        internal virtual Button btnSelectErrorlogPath { get; set; }

        internal virtual Label lblErrorlog { get; set; }

        internal virtual TextBox txtErrorlogPath { get; set; }

        internal virtual Button btnSave { get; set; }

        internal virtual Button btnCancel { get; set; }

        internal virtual GroupBox grpLanguage { get; set; }

        internal virtual ComboBox LanguageComboBox { get; set; }

        internal virtual Label lblLanguage { get; set; }

        /// <summary>
        /// Holds the path that Save stores; only Load and the folder dialog assign it, so typing in
        /// the text box alone does not change it.
        /// </summary>
        private string errorLogPath;

        public GeneralSettingForm()
        {
            // Set to empty before InitializeComponent so the field is non-null until Load copies
            // the stored path.
            errorLogPath = "";
            InitializeComponent();
        }
        private void GeneralSettingForm_Load(object sender, EventArgs e)
        {
            txtErrorlogPath.Text = Frm_Main.Config.generalErrorlogPath;
            errorLogPath = Frm_Main.Config.generalErrorlogPath;
            FillLanguageComboBox();
        }

        private void btnSelectErrorlogPath_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog FolderBrowserDialog = new FolderBrowserDialog();
            // The dialog opens at the stored path, not at a folder picked earlier in this session.
            FolderBrowserDialog.SelectedPath = Frm_Main.Config.generalErrorlogPath;
            if (FolderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                errorLogPath = FolderBrowserDialog.SelectedPath;
                txtErrorlogPath.Text = errorLogPath;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Button2 (Cancel) is the default, so pressing Enter does not discard changes; only OK
            // logs and closes.
            if (MessageBox.Show(Global_Resource.Global_CloseWithoutSaveText, Global_Resource.Global_CloseWithoutSaveHead, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK)
            {
                string message = "Close general configuration window without saving";
                string parameters = "currentuser";
                // The logger takes its arguments by reference, hence the local variables.
                LogMessageWriter.WriteEventLogmessage(ref message, ref parameters);
                Close();
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            Save();
            Close();
        }

        private void Save()
        {
            string logMessageParameter1 = "ErrorLog Path";
            string currentState = Frm_Main.Config.generalErrorlogPath;
            ref string newState = ref errorLogPath;
            string parameters = "currentuser";
            var logDataChange = false;
            // newState is a ref alias of the errorLogPath field, so the logger sees the old and
            // new paths directly; logDataChange is passed as false.
            LogMessageWriter.WriteDatachangeLogmessage(ref logMessageParameter1, ref currentState, ref newState, ref parameters, ref logDataChange);
            Frm_Main.Config.generalErrorlogPath = currentState;
            // This overwrites the value assigned just above, so the stored path always ends up as
            // errorLogPath.
            Frm_Main.Config.generalErrorlogPath = errorLogPath;
            // With nothing selected, the running application culture's LCID is saved instead.
            if (LanguageComboBox.SelectedItem is null)
            {
                Frm_Main.Config.General_LanguageCodePage = My.MyProject.Application.Culture.LCID;
            }
            else
            {
                // Items are CultureInfo objects, so an entry such as German (Germany) stores LCID
                // 1031.
                Frm_Main.Config.General_LanguageCodePage = ((System.Globalization.CultureInfo)LanguageComboBox.SelectedItem).LCID;
            }
            Helper.SaveSettings(Frm_Main.Config);
        }

        private void FillLanguageComboBox()
        {
            try
            {
                // Keeps any earlier selection across a refill; on first load it is null and the
                // stored LCID is used.
                System.Globalization.CultureInfo current = (System.Globalization.CultureInfo)LanguageComboBox.SelectedItem;
                if (current is null)
                    current = System.Globalization.CultureInfo.GetCultureInfo(Frm_Main.Config.General_LanguageCodePage);
                LanguageComboBox.Items.Clear();

                foreach (var culture in System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.AllCultures))
                {
                    // Only cultures whose LCID is in UsableLanguages.LanguageList are offered, and
                    // the sorted combo box orders them by display text.
                    if (UsableLanguages.LanguageList.Contains(culture.LCID))
                        LanguageComboBox.Items.Add(culture);
                }

                // CultureInfo equality compares cultures by name, so the separately created
                // instance can still select the matching listed entry.
                LanguageComboBox.SelectedItem = current;
            }
            catch (Exception ex)
            {
            }
        }
    }
}
