using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace DORLELIO.Cliptest.ClipReporting
{
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class ctr_totalnumbers : UserControl
    {

        // Das Formular überschreibt den Löschvorgang, um die Komponentenliste zu bereinigen.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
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
        private System.ComponentModel.IContainer components;

        // Hinweis: Die folgende Prozedur ist für den Windows Form-Designer erforderlich.
        // Das Bearbeiten ist mit dem Windows Form-Designer möglich.  
        // Das Bearbeiten mit dem Code-Editor ist nicht möglich.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(ctr_totalnumbers));
            var DataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            var DataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            var DataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            tlp_selection = new System.Windows.Forms.TableLayoutPanel();
            lbl_begin = new System.Windows.Forms.Label();
            dtp_begin = new System.Windows.Forms.DateTimePicker();
            dtp_end = new System.Windows.Forms.DateTimePicker();
            lbl_end = new System.Windows.Forms.Label();
            lbl_workplace = new System.Windows.Forms.Label();
            lbl_KSKType = new System.Windows.Forms.Label();
            txt_workplace = new System.Windows.Forms.TextBox();
            txt_KSKType = new System.Windows.Forms.TextBox();
            btn_generatereport = new System.Windows.Forms.Button();
            btn_generatereport.Click += new EventHandler(btn_generatereport_Click);
            grpSelection = new System.Windows.Forms.GroupBox();
            dgvBoards = new System.Windows.Forms.DataGridView();
            cms = new System.Windows.Forms.ContextMenuStrip(components);
            ExportToCSVToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ExportToCSVToolStripMenuItem.Click += new EventHandler(ExportToCSVToolStripMenuItem_Click);
            grpBoards = new System.Windows.Forms.GroupBox();
            grpReport = new System.Windows.Forms.GroupBox();
            lblNoData = new System.Windows.Forms.Label();
            zgc = new ZedGraph.ZedGraphControl();
            tlpReports = new System.Windows.Forms.TableLayoutPanel();
            tlp_selection.SuspendLayout();
            grpSelection.SuspendLayout();
            (( System.ComponentModel.ISupportInitialize) dgvBoards).BeginInit();
            cms.SuspendLayout();
            grpBoards.SuspendLayout();
            grpReport.SuspendLayout();
            tlpReports.SuspendLayout();
            SuspendLayout();
            // 
            // tlp_selection
            // 
            resources.ApplyResources(tlp_selection, "tlp_selection");
            tlp_selection.Controls.Add(lbl_begin, 0, 0);
            tlp_selection.Controls.Add(dtp_begin, 1, 0);
            tlp_selection.Controls.Add(dtp_end, 3, 0);
            tlp_selection.Controls.Add(lbl_end, 2, 0);
            tlp_selection.Controls.Add(lbl_workplace, 0, 1);
            tlp_selection.Controls.Add(lbl_KSKType, 0, 2);
            tlp_selection.Controls.Add(txt_workplace, 1, 1);
            tlp_selection.Controls.Add(txt_KSKType, 1, 2);
            tlp_selection.Controls.Add(btn_generatereport, 3, 2);
            tlp_selection.Name = "tlp_selection";
            // 
            // lbl_begin
            // 
            resources.ApplyResources(lbl_begin, "lbl_begin");
            lbl_begin.Name = "lbl_begin";
            // 
            // dtp_begin
            // 
            resources.ApplyResources(dtp_begin, "dtp_begin");
            dtp_begin.Format = DateTimePickerFormat.Custom;
            dtp_begin.Name = "dtp_begin";
            dtp_begin.Value = new DateTime(2012, 2, 21, 0, 0, 0, 0);
            // 
            // dtp_end
            // 
            resources.ApplyResources(dtp_end, "dtp_end");
            dtp_end.Format = DateTimePickerFormat.Custom;
            dtp_end.Name = "dtp_end";
            // 
            // lbl_end
            // 
            resources.ApplyResources(lbl_end, "lbl_end");
            lbl_end.Name = "lbl_end";
            // 
            // lbl_workplace
            // 
            resources.ApplyResources(lbl_workplace, "lbl_workplace");
            lbl_workplace.Name = "lbl_workplace";
            // 
            // lbl_KSKType
            // 
            resources.ApplyResources(lbl_KSKType, "lbl_KSKType");
            lbl_KSKType.Name = "lbl_KSKType";
            // 
            // txt_workplace
            // 
            resources.ApplyResources(txt_workplace, "txt_workplace");
            txt_workplace.Name = "txt_workplace";
            // 
            // txt_KSKType
            // 
            resources.ApplyResources(txt_KSKType, "txt_KSKType");
            txt_KSKType.Name = "txt_KSKType";
            // 
            // btn_generatereport
            // 
            resources.ApplyResources(btn_generatereport, "btn_generatereport");
            btn_generatereport.Name = "btn_generatereport";
            btn_generatereport.UseVisualStyleBackColor = true;
            // 
            // grpSelection
            // 
            tlpReports.SetColumnSpan(grpSelection, 2);
            grpSelection.Controls.Add(tlp_selection);
            resources.ApplyResources(grpSelection, "grpSelection");
            grpSelection.Name = "grpSelection";
            grpSelection.TabStop = false;
            // 
            // dgvBoards
            // 
            dgvBoards.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.ColumnHeader;
            dgvBoards.BackgroundColor = SystemColors.Control;
            dgvBoards.BorderStyle = BorderStyle.None;
            DataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            DataGridViewCellStyle2.BackColor = SystemColors.Control;
            DataGridViewCellStyle2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte("0"));
            DataGridViewCellStyle2.ForeColor = SystemColors.WindowText;
            DataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            DataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            DataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
            dgvBoards.ColumnHeadersDefaultCellStyle = DataGridViewCellStyle2;
            dgvBoards.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvBoards.ContextMenuStrip = cms;
            DataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            DataGridViewCellStyle3.BackColor = SystemColors.Window;
            DataGridViewCellStyle3.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte("0"));
            DataGridViewCellStyle3.ForeColor = SystemColors.ControlText;
            DataGridViewCellStyle3.SelectionBackColor = SystemColors.Highlight;
            DataGridViewCellStyle3.SelectionForeColor = SystemColors.HighlightText;
            DataGridViewCellStyle3.WrapMode = DataGridViewTriState.False;
            dgvBoards.DefaultCellStyle = DataGridViewCellStyle3;
            resources.ApplyResources(dgvBoards, "dgvBoards");
            dgvBoards.MultiSelect = false;
            dgvBoards.Name = "dgvBoards";
            DataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleLeft;
            DataGridViewCellStyle4.BackColor = SystemColors.Control;
            DataGridViewCellStyle4.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte("0"));
            DataGridViewCellStyle4.ForeColor = SystemColors.WindowText;
            DataGridViewCellStyle4.SelectionBackColor = SystemColors.Highlight;
            DataGridViewCellStyle4.SelectionForeColor = SystemColors.HighlightText;
            DataGridViewCellStyle4.WrapMode = DataGridViewTriState.True;
            dgvBoards.RowHeadersDefaultCellStyle = DataGridViewCellStyle4;
            dgvBoards.RowHeadersVisible = false;
            dgvBoards.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // 
            // cms
            // 
            cms.Items.AddRange(new ToolStripItem[] { ExportToCSVToolStripMenuItem });
            cms.Name = "ContextMenuStrip1";
            resources.ApplyResources(cms, "cms");
            // 
            // ExportToCSVToolStripMenuItem
            // 
            ExportToCSVToolStripMenuItem.Name = "ExportToCSVToolStripMenuItem";
            resources.ApplyResources(ExportToCSVToolStripMenuItem, "ExportToCSVToolStripMenuItem");
            // 
            // grpBoards
            // 
            grpBoards.Controls.Add(dgvBoards);
            resources.ApplyResources(grpBoards, "grpBoards");
            grpBoards.Name = "grpBoards";
            grpBoards.TabStop = false;
            // 
            // grpReport
            // 
            grpReport.Controls.Add(lblNoData);
            grpReport.Controls.Add(zgc);
            resources.ApplyResources(grpReport, "grpReport");
            grpReport.Name = "grpReport";
            grpReport.TabStop = false;
            // 
            // lblNoData
            // 
            resources.ApplyResources(lblNoData, "lblNoData");
            lblNoData.Name = "lblNoData";
            // 
            // zgc
            // 
            resources.ApplyResources(zgc, "zgc");
            zgc.Name = "zgc";
            zgc.ScrollGrace = 0d;
            zgc.ScrollMaxX = 0d;
            zgc.ScrollMaxY = 0d;
            zgc.ScrollMaxY2 = 0d;
            zgc.ScrollMinX = 0d;
            zgc.ScrollMinY = 0d;
            zgc.ScrollMinY2 = 0d;
            // 
            // tlpReports
            // 
            resources.ApplyResources(tlpReports, "tlpReports");
            tlpReports.Controls.Add(grpBoards, 0, 1);
            tlpReports.Controls.Add(grpSelection, 0, 0);
            tlpReports.Controls.Add(grpReport, 1, 1);
            tlpReports.Name = "tlpReports";
            // 
            // ctr_totalnumbers
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tlpReports);
            Name = "ctr_totalnumbers";
            tlp_selection.ResumeLayout(false);
            tlp_selection.PerformLayout();
            grpSelection.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize) dgvBoards).EndInit();
            cms.ResumeLayout(false);
            grpBoards.ResumeLayout(false);
            grpReport.ResumeLayout(false);
            tlpReports.ResumeLayout(false);
            ResumeLayout(false);
        }

        internal virtual TableLayoutPanel tlp_selection { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

        internal virtual Label lbl_begin { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

        internal virtual DateTimePicker dtp_begin { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

        internal virtual Label lbl_end { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

        internal virtual Label lbl_workplace { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

        internal virtual Label lbl_KSKType { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

        internal virtual TextBox txt_workplace { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

        internal virtual TextBox txt_KSKType { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

        internal virtual GroupBox grpSelection { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

        internal virtual DateTimePicker dtp_end { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

        internal virtual Button btn_generatereport { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

        internal virtual DataGridView dgvBoards { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

        internal virtual GroupBox grpBoards { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

        internal virtual GroupBox grpReport { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

        internal virtual ContextMenuStrip cms { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

        internal virtual ToolStripMenuItem ExportToCSVToolStripMenuItem { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

        internal virtual ZedGraph.ZedGraphControl zgc { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual TableLayoutPanel tlpReports { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        private Label _lblNoData;

        internal virtual Label lblNoData
        {
            get
            {
                return _lblNoData;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblNoData = value;
            }
        }
    }
}
