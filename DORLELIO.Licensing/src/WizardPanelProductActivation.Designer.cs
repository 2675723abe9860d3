namespace DORLELIO.Licensing
{
    partial class WizardPanelProductActivation
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.maskedTextBoxInstallationId = new System.Windows.Forms.MaskedTextBox();
            this.labelInstallationId = new System.Windows.Forms.Label();
            this.labelLicenseId = new System.Windows.Forms.Label();
            this.labelApplication = new System.Windows.Forms.Label();
            this.maskedTextBoxLicenseId = new System.Windows.Forms.MaskedTextBox();
            this.textBoxApplicationName = new System.Windows.Forms.TextBox();
            this.maskedTextBoxActivationKey = new System.Windows.Forms.MaskedTextBox();
            this.labelActivationKey = new System.Windows.Forms.Label();
            this.buttonActivateAutomatically = new System.Windows.Forms.Button();
            this.richTextBoxDescription = new System.Windows.Forms.RichTextBox();
            this.labelState = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // maskedTextBoxInstallationId
            // 
            this.maskedTextBoxInstallationId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.maskedTextBoxInstallationId.Location = new System.Drawing.Point(279, 342);
            this.maskedTextBoxInstallationId.Mask = ">AAAA-AAAA-AAAA-AAAA";
            this.maskedTextBoxInstallationId.Name = "maskedTextBoxInstallationId";
            this.maskedTextBoxInstallationId.ReadOnly = true;
            this.maskedTextBoxInstallationId.Size = new System.Drawing.Size(167, 20);
            this.maskedTextBoxInstallationId.TabIndex = 13;
            this.maskedTextBoxInstallationId.Text = "0000000000000000";
            this.maskedTextBoxInstallationId.TextMaskFormat = System.Windows.Forms.MaskFormat.ExcludePromptAndLiterals;
            // 
            // labelInstallationId
            // 
            this.labelInstallationId.AutoSize = true;
            this.labelInstallationId.Location = new System.Drawing.Point(-3, 345);
            this.labelInstallationId.Name = "labelInstallationId";
            this.labelInstallationId.Size = new System.Drawing.Size(276, 13);
            this.labelInstallationId.TabIndex = 12;
            this.labelInstallationId.Text = "Installation id (you need this id for the activation process):";
            // 
            // labelLicenseId
            // 
            this.labelLicenseId.AutoSize = true;
            this.labelLicenseId.Location = new System.Drawing.Point(-3, 319);
            this.labelLicenseId.Name = "labelLicenseId";
            this.labelLicenseId.Size = new System.Drawing.Size(251, 13);
            this.labelLicenseId.TabIndex = 11;
            this.labelLicenseId.Text = "License id (you got it in reply of your software order):";
            // 
            // labelApplication
            // 
            this.labelApplication.AutoSize = true;
            this.labelApplication.Location = new System.Drawing.Point(-3, 293);
            this.labelApplication.Name = "labelApplication";
            this.labelApplication.Size = new System.Drawing.Size(62, 13);
            this.labelApplication.TabIndex = 10;
            this.labelApplication.Text = "Application:";
            // 
            // maskedTextBoxLicenseId
            // 
            this.maskedTextBoxLicenseId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.maskedTextBoxLicenseId.Location = new System.Drawing.Point(279, 316);
            this.maskedTextBoxLicenseId.Mask = ">AAAA-AAAA-AAAA";
            this.maskedTextBoxLicenseId.Name = "maskedTextBoxLicenseId";
            this.maskedTextBoxLicenseId.ReadOnly = true;
            this.maskedTextBoxLicenseId.Size = new System.Drawing.Size(167, 20);
            this.maskedTextBoxLicenseId.TabIndex = 9;
            this.maskedTextBoxLicenseId.TextMaskFormat = System.Windows.Forms.MaskFormat.ExcludePromptAndLiterals;
            // 
            // textBoxApplicationName
            // 
            this.textBoxApplicationName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxApplicationName.Location = new System.Drawing.Point(80, 290);
            this.textBoxApplicationName.Name = "textBoxApplicationName";
            this.textBoxApplicationName.ReadOnly = true;
            this.textBoxApplicationName.Size = new System.Drawing.Size(366, 20);
            this.textBoxApplicationName.TabIndex = 8;
            this.textBoxApplicationName.Text = "DORLELIO.XXX";
            // 
            // maskedTextBoxActivationKey
            // 
            this.maskedTextBoxActivationKey.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.maskedTextBoxActivationKey.Location = new System.Drawing.Point(279, 367);
            this.maskedTextBoxActivationKey.Mask = ">AA-AAA-AAA";
            this.maskedTextBoxActivationKey.Name = "maskedTextBoxActivationKey";
            this.maskedTextBoxActivationKey.Size = new System.Drawing.Size(167, 20);
            this.maskedTextBoxActivationKey.TabIndex = 14;
            this.maskedTextBoxActivationKey.TextMaskFormat = System.Windows.Forms.MaskFormat.ExcludePromptAndLiterals;
            this.maskedTextBoxActivationKey.TextChanged += new System.EventHandler(this.maskedTextBoxActivationKey_TextChanged);
            // 
            // labelActivationKey
            // 
            this.labelActivationKey.AutoSize = true;
            this.labelActivationKey.Location = new System.Drawing.Point(-3, 370);
            this.labelActivationKey.Name = "labelActivationKey";
            this.labelActivationKey.Size = new System.Drawing.Size(278, 13);
            this.labelActivationKey.TabIndex = 15;
            this.labelActivationKey.Text = "Activation key (yo get it in reply of the actication process):";
            // 
            // buttonActivateAutomatically
            // 
            this.buttonActivateAutomatically.Location = new System.Drawing.Point(80, 393);
            this.buttonActivateAutomatically.Name = "buttonActivateAutomatically";
            this.buttonActivateAutomatically.Size = new System.Drawing.Size(366, 23);
            this.buttonActivateAutomatically.TabIndex = 16;
            this.buttonActivateAutomatically.Text = "&Automatic activation";
            this.buttonActivateAutomatically.UseVisualStyleBackColor = true;
            this.buttonActivateAutomatically.Click += new System.EventHandler(this.buttonActivateAutomatically_Click);
            // 
            // richTextBoxDescription
            // 
            this.richTextBoxDescription.BackColor = System.Drawing.Color.White;
            this.richTextBoxDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBoxDescription.Dock = System.Windows.Forms.DockStyle.Top;
            this.richTextBoxDescription.Location = new System.Drawing.Point(0, 0);
            this.richTextBoxDescription.Name = "richTextBoxDescription";
            this.richTextBoxDescription.ReadOnly = true;
            this.richTextBoxDescription.Size = new System.Drawing.Size(463, 284);
            this.richTextBoxDescription.TabIndex = 17;
            this.richTextBoxDescription.Text = "";
            this.richTextBoxDescription.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.richTextBoxDescription_LinkClicked);
            // 
            // labelState
            // 
            this.labelState.Location = new System.Drawing.Point(3, 419);
            this.labelState.Name = "labelState";
            this.labelState.Size = new System.Drawing.Size(377, 34);
            this.labelState.TabIndex = 18;
            this.labelState.Text = "STATE";
            this.labelState.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // WizardPanelProductActivation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.labelState);
            this.Controls.Add(this.richTextBoxDescription);
            this.Controls.Add(this.buttonActivateAutomatically);
            this.Controls.Add(this.labelActivationKey);
            this.Controls.Add(this.maskedTextBoxActivationKey);
            this.Controls.Add(this.maskedTextBoxInstallationId);
            this.Controls.Add(this.labelInstallationId);
            this.Controls.Add(this.labelLicenseId);
            this.Controls.Add(this.labelApplication);
            this.Controls.Add(this.maskedTextBoxLicenseId);
            this.Controls.Add(this.textBoxApplicationName);
            this.Name = "WizardPanelProductActivation";
            this.Size = new System.Drawing.Size(463, 453);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MaskedTextBox maskedTextBoxInstallationId;
        private System.Windows.Forms.Label labelInstallationId;
        private System.Windows.Forms.Label labelLicenseId;
        private System.Windows.Forms.Label labelApplication;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxLicenseId;
        private System.Windows.Forms.TextBox textBoxApplicationName;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxActivationKey;
        private System.Windows.Forms.Label labelActivationKey;
        private System.Windows.Forms.Button buttonActivateAutomatically;
        private System.Windows.Forms.RichTextBox richTextBoxDescription;
        private System.Windows.Forms.Label labelState;
    }
}
