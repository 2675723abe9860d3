namespace DORLELIO.Licensing
{
    partial class FormLicensingWizard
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelTop = new System.Windows.Forms.Panel();
            this.labelTitle = new System.Windows.Forms.Label();
            this.splitContainerMain = new System.Windows.Forms.SplitContainer();
            this.pictureBoxCurrStep1 = new System.Windows.Forms.PictureBox();
            this.pictureBoxCurrStep5 = new System.Windows.Forms.PictureBox();
            this.pictureBoxCurrStep4 = new System.Windows.Forms.PictureBox();
            this.pictureBoxCurrStep3 = new System.Windows.Forms.PictureBox();
            this.pictureBoxCurrStep2 = new System.Windows.Forms.PictureBox();
            this.pictureBoxOkStep5 = new System.Windows.Forms.PictureBox();
            this.pictureBoxOkStep4 = new System.Windows.Forms.PictureBox();
            this.pictureBoxOkStep3 = new System.Windows.Forms.PictureBox();
            this.pictureBoxOkStep1 = new System.Windows.Forms.PictureBox();
            this.pictureBoxOkStep2 = new System.Windows.Forms.PictureBox();
            this.labelStep4 = new System.Windows.Forms.Label();
            this.labelStep3 = new System.Windows.Forms.Label();
            this.labelStep2 = new System.Windows.Forms.Label();
            this.labelStep5 = new System.Windows.Forms.Label();
            this.labelStep1 = new System.Windows.Forms.Label();
            this.panelWizardPanelContainer = new System.Windows.Forms.Panel();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.buttonFinish = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonPrev = new System.Windows.Forms.Button();
            this.buttonNext = new System.Windows.Forms.Button();
            this.panelTop.SuspendLayout();
            this.splitContainerMain.Panel1.SuspendLayout();
            this.splitContainerMain.Panel2.SuspendLayout();
            this.splitContainerMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCurrStep1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCurrStep5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCurrStep4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCurrStep3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCurrStep2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOkStep5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOkStep4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOkStep3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOkStep1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOkStep2)).BeginInit();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTop
            // 
            this.panelTop.BackColor = System.Drawing.Color.White;
            this.panelTop.Controls.Add(this.labelTitle);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(694, 40);
            this.panelTop.TabIndex = 1;
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTitle.Location = new System.Drawing.Point(12, 9);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(181, 24);
            this.labelTitle.TabIndex = 1;
            this.labelTitle.Text = "Licensing Process";
            // 
            // splitContainerMain
            // 
            this.splitContainerMain.BackColor = System.Drawing.Color.White;
            this.splitContainerMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerMain.IsSplitterFixed = true;
            this.splitContainerMain.Location = new System.Drawing.Point(0, 40);
            this.splitContainerMain.Name = "splitContainerMain";
            // 
            // splitContainerMain.Panel1
            // 
            this.splitContainerMain.Panel1.BackColor = System.Drawing.Color.White;
            this.splitContainerMain.Panel1.Controls.Add(this.pictureBoxCurrStep1);
            this.splitContainerMain.Panel1.Controls.Add(this.pictureBoxCurrStep5);
            this.splitContainerMain.Panel1.Controls.Add(this.pictureBoxCurrStep4);
            this.splitContainerMain.Panel1.Controls.Add(this.pictureBoxCurrStep3);
            this.splitContainerMain.Panel1.Controls.Add(this.pictureBoxCurrStep2);
            this.splitContainerMain.Panel1.Controls.Add(this.pictureBoxOkStep5);
            this.splitContainerMain.Panel1.Controls.Add(this.pictureBoxOkStep4);
            this.splitContainerMain.Panel1.Controls.Add(this.pictureBoxOkStep3);
            this.splitContainerMain.Panel1.Controls.Add(this.pictureBoxOkStep1);
            this.splitContainerMain.Panel1.Controls.Add(this.pictureBoxOkStep2);
            this.splitContainerMain.Panel1.Controls.Add(this.labelStep4);
            this.splitContainerMain.Panel1.Controls.Add(this.labelStep3);
            this.splitContainerMain.Panel1.Controls.Add(this.labelStep2);
            this.splitContainerMain.Panel1.Controls.Add(this.labelStep5);
            this.splitContainerMain.Panel1.Controls.Add(this.labelStep1);
            // 
            // splitContainerMain.Panel2
            // 
            this.splitContainerMain.Panel2.Controls.Add(this.panelWizardPanelContainer);
            this.splitContainerMain.Panel2.Controls.Add(this.panelButtons);
            this.splitContainerMain.Size = new System.Drawing.Size(694, 482);
            this.splitContainerMain.SplitterDistance = 231;
            this.splitContainerMain.SplitterWidth = 1;
            this.splitContainerMain.TabIndex = 2;
            // 
            // pictureBoxCurrStep1
            // 
            this.pictureBoxCurrStep1.Image = global::DORLELIO.Licensing.Properties.Resources.curr;
            this.pictureBoxCurrStep1.Location = new System.Drawing.Point(16, 55);
            this.pictureBoxCurrStep1.Name = "pictureBoxCurrStep1";
            this.pictureBoxCurrStep1.Size = new System.Drawing.Size(13, 15);
            this.pictureBoxCurrStep1.TabIndex = 16;
            this.pictureBoxCurrStep1.TabStop = false;
            // 
            // pictureBoxCurrStep5
            // 
            this.pictureBoxCurrStep5.Image = global::DORLELIO.Licensing.Properties.Resources.curr;
            this.pictureBoxCurrStep5.Location = new System.Drawing.Point(16, 213);
            this.pictureBoxCurrStep5.Name = "pictureBoxCurrStep5";
            this.pictureBoxCurrStep5.Size = new System.Drawing.Size(13, 15);
            this.pictureBoxCurrStep5.TabIndex = 15;
            this.pictureBoxCurrStep5.TabStop = false;
            // 
            // pictureBoxCurrStep4
            // 
            this.pictureBoxCurrStep4.Image = global::DORLELIO.Licensing.Properties.Resources.curr;
            this.pictureBoxCurrStep4.Location = new System.Drawing.Point(16, 174);
            this.pictureBoxCurrStep4.Name = "pictureBoxCurrStep4";
            this.pictureBoxCurrStep4.Size = new System.Drawing.Size(13, 15);
            this.pictureBoxCurrStep4.TabIndex = 14;
            this.pictureBoxCurrStep4.TabStop = false;
            // 
            // pictureBoxCurrStep3
            // 
            this.pictureBoxCurrStep3.Image = global::DORLELIO.Licensing.Properties.Resources.curr;
            this.pictureBoxCurrStep3.Location = new System.Drawing.Point(16, 135);
            this.pictureBoxCurrStep3.Name = "pictureBoxCurrStep3";
            this.pictureBoxCurrStep3.Size = new System.Drawing.Size(13, 15);
            this.pictureBoxCurrStep3.TabIndex = 13;
            this.pictureBoxCurrStep3.TabStop = false;
            // 
            // pictureBoxCurrStep2
            // 
            this.pictureBoxCurrStep2.Image = global::DORLELIO.Licensing.Properties.Resources.curr;
            this.pictureBoxCurrStep2.Location = new System.Drawing.Point(16, 96);
            this.pictureBoxCurrStep2.Name = "pictureBoxCurrStep2";
            this.pictureBoxCurrStep2.Size = new System.Drawing.Size(13, 15);
            this.pictureBoxCurrStep2.TabIndex = 12;
            this.pictureBoxCurrStep2.TabStop = false;
            // 
            // pictureBoxOkStep5
            // 
            this.pictureBoxOkStep5.Image = global::DORLELIO.Licensing.Properties.Resources.ok;
            this.pictureBoxOkStep5.Location = new System.Drawing.Point(16, 213);
            this.pictureBoxOkStep5.Name = "pictureBoxOkStep5";
            this.pictureBoxOkStep5.Size = new System.Drawing.Size(13, 15);
            this.pictureBoxOkStep5.TabIndex = 11;
            this.pictureBoxOkStep5.TabStop = false;
            // 
            // pictureBoxOkStep4
            // 
            this.pictureBoxOkStep4.Image = global::DORLELIO.Licensing.Properties.Resources.ok;
            this.pictureBoxOkStep4.Location = new System.Drawing.Point(16, 174);
            this.pictureBoxOkStep4.Name = "pictureBoxOkStep4";
            this.pictureBoxOkStep4.Size = new System.Drawing.Size(13, 15);
            this.pictureBoxOkStep4.TabIndex = 10;
            this.pictureBoxOkStep4.TabStop = false;
            // 
            // pictureBoxOkStep3
            // 
            this.pictureBoxOkStep3.Image = global::DORLELIO.Licensing.Properties.Resources.ok;
            this.pictureBoxOkStep3.Location = new System.Drawing.Point(16, 135);
            this.pictureBoxOkStep3.Name = "pictureBoxOkStep3";
            this.pictureBoxOkStep3.Size = new System.Drawing.Size(13, 15);
            this.pictureBoxOkStep3.TabIndex = 9;
            this.pictureBoxOkStep3.TabStop = false;
            // 
            // pictureBoxOkStep1
            // 
            this.pictureBoxOkStep1.Image = global::DORLELIO.Licensing.Properties.Resources.ok;
            this.pictureBoxOkStep1.Location = new System.Drawing.Point(16, 55);
            this.pictureBoxOkStep1.Name = "pictureBoxOkStep1";
            this.pictureBoxOkStep1.Size = new System.Drawing.Size(13, 15);
            this.pictureBoxOkStep1.TabIndex = 8;
            this.pictureBoxOkStep1.TabStop = false;
            // 
            // pictureBoxOkStep2
            // 
            this.pictureBoxOkStep2.Image = global::DORLELIO.Licensing.Properties.Resources.ok;
            this.pictureBoxOkStep2.Location = new System.Drawing.Point(16, 96);
            this.pictureBoxOkStep2.Name = "pictureBoxOkStep2";
            this.pictureBoxOkStep2.Size = new System.Drawing.Size(13, 15);
            this.pictureBoxOkStep2.TabIndex = 7;
            this.pictureBoxOkStep2.TabStop = false;
            // 
            // labelStep4
            // 
            this.labelStep4.AutoSize = true;
            this.labelStep4.Location = new System.Drawing.Point(28, 176);
            this.labelStep4.Name = "labelStep4";
            this.labelStep4.Size = new System.Drawing.Size(94, 13);
            this.labelStep4.TabIndex = 6;
            this.labelStep4.Text = "Product Activation";
            // 
            // labelStep3
            // 
            this.labelStep3.AutoSize = true;
            this.labelStep3.Location = new System.Drawing.Point(28, 137);
            this.labelStep3.Name = "labelStep3";
            this.labelStep3.Size = new System.Drawing.Size(78, 13);
            this.labelStep3.TabIndex = 5;
            this.labelStep3.Text = "Licensing Data";
            // 
            // labelStep2
            // 
            this.labelStep2.AutoSize = true;
            this.labelStep2.Location = new System.Drawing.Point(28, 98);
            this.labelStep2.Name = "labelStep2";
            this.labelStep2.Size = new System.Drawing.Size(35, 13);
            this.labelStep2.TabIndex = 4;
            this.labelStep2.Text = "EULA";
            // 
            // labelStep5
            // 
            this.labelStep5.AutoSize = true;
            this.labelStep5.Location = new System.Drawing.Point(29, 215);
            this.labelStep5.Name = "labelStep5";
            this.labelStep5.Size = new System.Drawing.Size(34, 13);
            this.labelStep5.TabIndex = 3;
            this.labelStep5.Text = "Finish";
            // 
            // labelStep1
            // 
            this.labelStep1.AutoSize = true;
            this.labelStep1.Location = new System.Drawing.Point(28, 59);
            this.labelStep1.Name = "labelStep1";
            this.labelStep1.Size = new System.Drawing.Size(52, 13);
            this.labelStep1.TabIndex = 1;
            this.labelStep1.Text = "Welcome";
            // 
            // panelWizardPanelContainer
            // 
            this.panelWizardPanelContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelWizardPanelContainer.Location = new System.Drawing.Point(0, 0);
            this.panelWizardPanelContainer.Name = "panelWizardPanelContainer";
            this.panelWizardPanelContainer.Size = new System.Drawing.Size(462, 453);
            this.panelWizardPanelContainer.TabIndex = 1;
            // 
            // panelButtons
            // 
            this.panelButtons.BackColor = System.Drawing.Color.White;
            this.panelButtons.Controls.Add(this.buttonFinish);
            this.panelButtons.Controls.Add(this.buttonCancel);
            this.panelButtons.Controls.Add(this.buttonPrev);
            this.panelButtons.Controls.Add(this.buttonNext);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.Location = new System.Drawing.Point(0, 453);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(462, 29);
            this.panelButtons.TabIndex = 0;
            // 
            // buttonFinish
            // 
            this.buttonFinish.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonFinish.Location = new System.Drawing.Point(383, 3);
            this.buttonFinish.Name = "buttonFinish";
            this.buttonFinish.Size = new System.Drawing.Size(75, 23);
            this.buttonFinish.TabIndex = 3;
            this.buttonFinish.Text = "&Finish";
            this.buttonFinish.UseVisualStyleBackColor = true;
            this.buttonFinish.Click += new System.EventHandler(this.buttonFinish_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonCancel.Location = new System.Drawing.Point(3, 3);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonPrev
            // 
            this.buttonPrev.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonPrev.Location = new System.Drawing.Point(302, 3);
            this.buttonPrev.Name = "buttonPrev";
            this.buttonPrev.Size = new System.Drawing.Size(75, 23);
            this.buttonPrev.TabIndex = 1;
            this.buttonPrev.Text = "&Previous";
            this.buttonPrev.UseVisualStyleBackColor = true;
            this.buttonPrev.Click += new System.EventHandler(this.buttonPrev_Click);
            // 
            // buttonNext
            // 
            this.buttonNext.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonNext.Location = new System.Drawing.Point(383, 3);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Size = new System.Drawing.Size(75, 23);
            this.buttonNext.TabIndex = 0;
            this.buttonNext.Text = "&Next";
            this.buttonNext.UseVisualStyleBackColor = true;
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            // 
            // FormLicensingWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(694, 522);
            this.Controls.Add(this.splitContainerMain);
            this.Controls.Add(this.panelTop);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormLicensingWizard";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Licensing Wizard";
            this.Load += new System.EventHandler(this.FormLicensingWizard_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormLicensingWizard_FormClosing);
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.splitContainerMain.Panel1.ResumeLayout(false);
            this.splitContainerMain.Panel1.PerformLayout();
            this.splitContainerMain.Panel2.ResumeLayout(false);
            this.splitContainerMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCurrStep1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCurrStep5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCurrStep4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCurrStep3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCurrStep2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOkStep5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOkStep4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOkStep3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOkStep1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOkStep2)).EndInit();
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelTop;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.SplitContainer splitContainerMain;
        private System.Windows.Forms.Label labelStep4;
        private System.Windows.Forms.Label labelStep3;
        private System.Windows.Forms.Label labelStep2;
        private System.Windows.Forms.Label labelStep5;
        private System.Windows.Forms.Label labelStep1;
        private System.Windows.Forms.Panel panelButtons;
        private System.Windows.Forms.Button buttonFinish;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonPrev;
        private System.Windows.Forms.Button buttonNext;
        private System.Windows.Forms.PictureBox pictureBoxOkStep2;
        private System.Windows.Forms.PictureBox pictureBoxOkStep5;
        private System.Windows.Forms.PictureBox pictureBoxOkStep4;
        private System.Windows.Forms.PictureBox pictureBoxOkStep3;
        private System.Windows.Forms.PictureBox pictureBoxOkStep1;
        private System.Windows.Forms.PictureBox pictureBoxCurrStep1;
        private System.Windows.Forms.PictureBox pictureBoxCurrStep5;
        private System.Windows.Forms.PictureBox pictureBoxCurrStep4;
        private System.Windows.Forms.PictureBox pictureBoxCurrStep3;
        private System.Windows.Forms.PictureBox pictureBoxCurrStep2;
        private System.Windows.Forms.Panel panelWizardPanelContainer;
    }
}
