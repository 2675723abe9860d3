using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace DORLELIO.Cliptest.ClipReporting
{
[DesignerGenerated()]
public partial class ctr_clipranking : System.Windows.Forms.UserControl
{

	// The user control overrides dispose to clean up the component list.
	[System.Diagnostics.DebuggerNonUserCode()]
	protected override void Dispose(bool disposing)
	{
		try
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
		}
		finally
		{
			base.Dispose(disposing);
		}
	}

	// Required by the Windows Form Designer
	private System.ComponentModel.IContainer components;

	internal virtual System.Windows.Forms.DataGridView dgv
	{
		get
		{
			return _dgv;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_dgv = value;
		}
	}
	private System.Windows.Forms.DataGridView _dgv;

	internal virtual ContextMenuStrip cms
	{
		get
		{
			return _cms;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cms = value;
		}
	}
	private System.Windows.Forms.ContextMenuStrip _cms;
	internal virtual ToolStripMenuItem ExportToCSVToolStripMenuItem
	{
		get
		{
			return _ExportToCSVToolStripMenuItem;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			EventHandler eventHandler = this.ExportToCSVToolStripMenuItem_Click;
			ToolStripMenuItem withEventsField__ExportToCSVToolStripMenuItem = _ExportToCSVToolStripMenuItem;
			if (withEventsField__ExportToCSVToolStripMenuItem != null)
			{
				withEventsField__ExportToCSVToolStripMenuItem.Click -= eventHandler;
			}
			_ExportToCSVToolStripMenuItem = value;
			withEventsField__ExportToCSVToolStripMenuItem = _ExportToCSVToolStripMenuItem;
			if (withEventsField__ExportToCSVToolStripMenuItem != null)
			{
				withEventsField__ExportToCSVToolStripMenuItem.Click += eventHandler;
			}
		}
	}
	private System.Windows.Forms.ToolStripMenuItem _ExportToCSVToolStripMenuItem;
	internal virtual Label lbl_begin
	{
		get
		{
			return _lbl_begin;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_lbl_begin = value;
		}
	}
	private System.Windows.Forms.Label _lbl_begin;
	internal virtual DateTimePicker dtp_begin
	{
		get
		{
			return _dtp_begin;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_dtp_begin = value;
		}
	}
	private System.Windows.Forms.DateTimePicker _dtp_begin;
	internal virtual GroupBox grpClipranking
	{
		get
		{
			return _grpClipranking;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_grpClipranking = value;
		}
	}
	private System.Windows.Forms.GroupBox _grpClipranking;

	internal virtual System.Windows.Forms.Label lblNoData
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
	private System.Windows.Forms.Label _lblNoData;

	internal virtual System.Windows.Forms.DateTimePicker dtp_end
	{
		get
		{
			return _dtp_end;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_dtp_end = value;
		}
	}
	private System.Windows.Forms.DateTimePicker _dtp_end;
	internal virtual Label lbl_end
	{
		get
		{
			return _lbl_end;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_lbl_end = value;
		}
	}
	private System.Windows.Forms.Label _lbl_end;
	internal virtual Label lbl_workplace
	{
		get
		{
			return _lbl_workplace;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_lbl_workplace = value;
		}
	}
	private System.Windows.Forms.Label _lbl_workplace;
	internal virtual Label lbl_Board
	{
		get
		{
			return _lbl_Board;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_lbl_Board = value;
		}
	}
	private System.Windows.Forms.Label _lbl_Board;
	internal virtual TextBox txt_workplace
	{
		get
		{
			return _txt_workplace;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_txt_workplace = value;
		}
	}
	private System.Windows.Forms.TextBox _txt_workplace;
	internal virtual TableLayoutPanel tlp_selection
	{
		get
		{
			return _tlp_selection;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_tlp_selection = value;
		}
	}
	private System.Windows.Forms.TableLayoutPanel _tlp_selection;
	internal virtual TextBox txt_board
	{
		get
		{
			return _txt_board;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_txt_board = value;
		}
	}
	private System.Windows.Forms.TextBox _txt_board;
	internal virtual Button btn_generatereport
	{
		get
		{
			return _btn_generatereport;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			EventHandler eventHandler = this.btn_generatereport_Click;
			Button withEventsField__btn_generatereport = _btn_generatereport;
			if (withEventsField__btn_generatereport != null)
			{
				withEventsField__btn_generatereport.Click -= eventHandler;
			}
			_btn_generatereport = value;
			withEventsField__btn_generatereport = _btn_generatereport;
			if (withEventsField__btn_generatereport != null)
			{
				withEventsField__btn_generatereport.Click += eventHandler;
			}
		}
	}
	private System.Windows.Forms.Button _btn_generatereport;
	internal virtual GroupBox grpSelection
	{
		get
		{
			return _grpSelection;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_grpSelection = value;
		}
	}
	private System.Windows.Forms.GroupBox _grpSelection;

	internal virtual TableLayoutPanel tlpReports
	{
		get
		{
			return _tlpReports;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_tlpReports = value;
		}
	}
	private System.Windows.Forms.TableLayoutPanel _tlpReports;
	internal virtual CheckBox cbx_avarage
	{
		get
		{
			return _cbx_avarage;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cbx_avarage = value;
		}
	}
	private System.Windows.Forms.CheckBox _cbx_avarage;

	[System.Diagnostics.DebuggerStepThrough()]
	private void InitializeComponent()
	{
			this.components = new System.ComponentModel.Container();
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(ctr_clipranking));
			var DataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			var DataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			var DataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			this.dgv = new System.Windows.Forms.DataGridView();
			this.cms = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.ExportToCSVToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.lbl_begin = new System.Windows.Forms.Label();
			this.dtp_begin = new System.Windows.Forms.DateTimePicker();
			this.grpClipranking = new System.Windows.Forms.GroupBox();
			this.lblNoData = new System.Windows.Forms.Label();
			this.dtp_end = new System.Windows.Forms.DateTimePicker();
			this.lbl_end = new System.Windows.Forms.Label();
			this.lbl_workplace = new System.Windows.Forms.Label();
			this.lbl_Board = new System.Windows.Forms.Label();
			this.txt_workplace = new System.Windows.Forms.TextBox();
			this.tlp_selection = new System.Windows.Forms.TableLayoutPanel();
			this.txt_board = new System.Windows.Forms.TextBox();
			this.btn_generatereport = new System.Windows.Forms.Button();
			this.cbx_avarage = new System.Windows.Forms.CheckBox();
			this.grpSelection = new System.Windows.Forms.GroupBox();
			this.tlpReports = new System.Windows.Forms.TableLayoutPanel();
			((System.ComponentModel.ISupportInitialize)this.dgv).BeginInit();
			this.cms.SuspendLayout();
			this.grpClipranking.SuspendLayout();
			this.tlp_selection.SuspendLayout();
			this.grpSelection.SuspendLayout();
			this.tlpReports.SuspendLayout();
			this.SuspendLayout();
			//
			//dgv
			//
			resources.ApplyResources(this.dgv, "dgv");
			this.dgv.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.ColumnHeader;
			this.dgv.BackgroundColor = System.Drawing.SystemColors.Control;
			this.dgv.BorderStyle = System.Windows.Forms.BorderStyle.None;
			DataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			DataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
			DataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
			DataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			DataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			DataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			DataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dgv.ColumnHeadersDefaultCellStyle = DataGridViewCellStyle1;
			this.dgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgv.ContextMenuStrip = this.cms;
			DataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			DataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
			DataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
			DataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
			DataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			DataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			DataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dgv.DefaultCellStyle = DataGridViewCellStyle2;
			this.dgv.MultiSelect = false;
			this.dgv.Name = "dgv";
			DataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			DataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
			DataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
			DataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
			DataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			DataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			DataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dgv.RowHeadersDefaultCellStyle = DataGridViewCellStyle3;
			this.dgv.RowHeadersVisible = false;
			this.dgv.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			//
			//cms
			//
			resources.ApplyResources(this.cms, "cms");
			this.cms.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.ExportToCSVToolStripMenuItem
			});
			this.cms.Name = "ContextMenuStrip1";
			//
			//ExportToCSVToolStripMenuItem
			//
			resources.ApplyResources(this.ExportToCSVToolStripMenuItem, "ExportToCSVToolStripMenuItem");
			this.ExportToCSVToolStripMenuItem.Name = "ExportToCSVToolStripMenuItem";
			//
			//lbl_begin
			//
			resources.ApplyResources(this.lbl_begin, "lbl_begin");
			this.lbl_begin.Name = "lbl_begin";
			//
			//dtp_begin
			//
			resources.ApplyResources(this.dtp_begin, "dtp_begin");
			this.dtp_begin.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dtp_begin.Name = "dtp_begin";
			this.dtp_begin.Value = new System.DateTime(2012, 2, 21, 0, 0, 0, 0);
			//
			//grpClipranking
			//
			resources.ApplyResources(this.grpClipranking, "grpClipranking");
			this.grpClipranking.Controls.Add(this.lblNoData);
			this.grpClipranking.Controls.Add(this.dgv);
			this.grpClipranking.Name = "grpClipranking";
			this.grpClipranking.TabStop = false;
			//
			//lblNoData
			//
			resources.ApplyResources(this.lblNoData, "lblNoData");
			this.lblNoData.Name = "lblNoData";
			//
			//dtp_end
			//
			resources.ApplyResources(this.dtp_end, "dtp_end");
			this.dtp_end.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dtp_end.Name = "dtp_end";
			//
			//lbl_end
			//
			resources.ApplyResources(this.lbl_end, "lbl_end");
			this.lbl_end.Name = "lbl_end";
			//
			//lbl_workplace
			//
			resources.ApplyResources(this.lbl_workplace, "lbl_workplace");
			this.lbl_workplace.Name = "lbl_workplace";
			//
			//lbl_Board
			//
			resources.ApplyResources(this.lbl_Board, "lbl_Board");
			this.lbl_Board.Name = "lbl_Board";
			//
			//txt_workplace
			//
			resources.ApplyResources(this.txt_workplace, "txt_workplace");
			this.txt_workplace.Name = "txt_workplace";
			//
			//tlp_selection
			//
			resources.ApplyResources(this.tlp_selection, "tlp_selection");
			this.tlp_selection.Controls.Add(this.lbl_begin, 0, 0);
			this.tlp_selection.Controls.Add(this.dtp_begin, 1, 0);
			this.tlp_selection.Controls.Add(this.dtp_end, 3, 0);
			this.tlp_selection.Controls.Add(this.lbl_end, 2, 0);
			this.tlp_selection.Controls.Add(this.lbl_workplace, 0, 1);
			this.tlp_selection.Controls.Add(this.lbl_Board, 0, 2);
			this.tlp_selection.Controls.Add(this.txt_workplace, 1, 1);
			this.tlp_selection.Controls.Add(this.txt_board, 1, 2);
			this.tlp_selection.Controls.Add(this.btn_generatereport, 3, 2);
			this.tlp_selection.Controls.Add(this.cbx_avarage, 3, 1);
			this.tlp_selection.Name = "tlp_selection";
			//
			//txt_board
			//
			resources.ApplyResources(this.txt_board, "txt_board");
			this.txt_board.Name = "txt_board";
			//
			//btn_generatereport
			//
			resources.ApplyResources(this.btn_generatereport, "btn_generatereport");
			this.btn_generatereport.Name = "btn_generatereport";
			this.btn_generatereport.UseVisualStyleBackColor = true;
			//
			//cbx_avarage
			//
			resources.ApplyResources(this.cbx_avarage, "cbx_avarage");
			this.cbx_avarage.Name = "cbx_avarage";
			this.cbx_avarage.UseVisualStyleBackColor = true;
			//
			//grpSelection
			//
			resources.ApplyResources(this.grpSelection, "grpSelection");
			this.grpSelection.Controls.Add(this.tlp_selection);
			this.grpSelection.Name = "grpSelection";
			this.grpSelection.TabStop = false;
			//
			//tlpReports
			//
			resources.ApplyResources(this.tlpReports, "tlpReports");
			this.tlpReports.Controls.Add(this.grpClipranking, 0, 1);
			this.tlpReports.Controls.Add(this.grpSelection, 0, 0);
			this.tlpReports.Name = "tlpReports";
			//
			//ctr_clipranking
			//
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tlpReports);
			this.Name = "ctr_clipranking";
			((System.ComponentModel.ISupportInitialize)this.dgv).EndInit();
			this.cms.ResumeLayout(false);
			this.grpClipranking.ResumeLayout(false);
			this.tlp_selection.ResumeLayout(false);
			this.tlp_selection.PerformLayout();
			this.grpSelection.ResumeLayout(false);
			this.tlpReports.ResumeLayout(false);
			this.ResumeLayout(false);

    }
}
}
