using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace DORLELIO.Cliptest.ClipReporting
{
  [DesignerGenerated]
  public class Frm_Main : Form
  {
    public static GlobalDataSet _GlobalDataSet;
    private bool noDBConnectionConfigured;
    public static Settings Config;
    private System.ComponentModel.IContainer components;

    [AccessedThroughProperty("CloseToolStripMenuItem")]
    private ToolStripMenuItem _CloseToolStripMenuItem;

    [AccessedThroughProperty("DatabaseToolStripMenuItem")]
    private ToolStripMenuItem _DatabaseToolStripMenuItem;

    [AccessedThroughProperty("AboutToolStripMenuItem")]
    private ToolStripMenuItem _AboutToolStripMenuItem;

    [AccessedThroughProperty("GeneralToolStripMenuItem")]
    private ToolStripMenuItem _GeneralToolStripMenuItem;

    [AccessedThroughProperty("cbxConnectionStrings")]
    private ComboBox _cbxConnectionStrings;

    [field: AccessedThroughProperty("MenuStrip1")]
    internal virtual MenuStrip MenuStrip1 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

    [field: AccessedThroughProperty("StatusStrip1")]
    internal virtual StatusStrip StatusStrip1 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

    [field: AccessedThroughProperty("FileToolStripMenuItem")]
    internal virtual ToolStripMenuItem FileToolStripMenuItem { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

    [field: AccessedThroughProperty("SettingsToolStripMenuItem")]
    internal virtual ToolStripMenuItem SettingsToolStripMenuItem { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

    [field: AccessedThroughProperty("HelpToolStripMenuItem")]
    internal virtual ToolStripMenuItem HelpToolStripMenuItem { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

    internal virtual ToolStripMenuItem CloseToolStripMenuItem
    {
      get => this._CloseToolStripMenuItem;
      [MethodImpl(MethodImplOptions.Synchronized)] set
      {
        EventHandler eventHandler = new EventHandler(this.CloseToolStripMenuItem_Click);
        ToolStripMenuItem menuItem = this._CloseToolStripMenuItem;
        if (menuItem != null)
          menuItem.Click -= eventHandler;
        this._CloseToolStripMenuItem = value;
        menuItem = this._CloseToolStripMenuItem;
        if (menuItem != null)
          menuItem.Click += eventHandler;
      }
    }

    internal virtual ToolStripMenuItem DatabaseToolStripMenuItem
    {
      get => this._DatabaseToolStripMenuItem;
      [MethodImpl(MethodImplOptions.Synchronized)] set
      {
        EventHandler eventHandler = new EventHandler(this.DatabaseToolStripMenuItem_Click);
        ToolStripMenuItem menuItem = this._DatabaseToolStripMenuItem;
        if (menuItem != null)
          menuItem.Click -= eventHandler;
        this._DatabaseToolStripMenuItem = value;
        menuItem = this._DatabaseToolStripMenuItem;
        if (menuItem != null)
          menuItem.Click += eventHandler;
      }
    }

    internal virtual ToolStripMenuItem AboutToolStripMenuItem
    {
      get => this._AboutToolStripMenuItem;
      [MethodImpl(MethodImplOptions.Synchronized)] set
      {
        EventHandler eventHandler = new EventHandler(this.AboutToolStripMenuItem_Click);
        ToolStripMenuItem menuItem = this._AboutToolStripMenuItem;
        if (menuItem != null)
          menuItem.Click -= eventHandler;
        this._AboutToolStripMenuItem = value;
        menuItem = this._AboutToolStripMenuItem;
        if (menuItem != null)
          menuItem.Click += eventHandler;
      }
    }

    [field: AccessedThroughProperty("LOGOToolStripMenuItem")]
    internal virtual ToolStripMenuItem LOGOToolStripMenuItem { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

    [field: AccessedThroughProperty("VersionToolStripStatusLabel")]
    internal virtual ToolStripStatusLabel VersionToolStripStatusLabel { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

    internal virtual ToolStripMenuItem GeneralToolStripMenuItem
    {
      get => this._GeneralToolStripMenuItem;
      [MethodImpl(MethodImplOptions.Synchronized)] set
      {
        EventHandler eventHandler = new EventHandler(this.GeneralToolStripMenuItem_Click);
        ToolStripMenuItem menuItem = this._GeneralToolStripMenuItem;
        if (menuItem != null)
          menuItem.Click -= eventHandler;
        this._GeneralToolStripMenuItem = value;
        menuItem = this._GeneralToolStripMenuItem;
        if (menuItem != null)
          menuItem.Click += eventHandler;
      }
    }

    [field: AccessedThroughProperty("TableLayoutPanel1")]
    internal virtual TableLayoutPanel TableLayoutPanel1 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

    [field: AccessedThroughProperty("tab")]
    internal virtual TabControl tab { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

    [field: AccessedThroughProperty("tabInfo")]
    internal virtual TabPage tabInfo { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

    [field: AccessedThroughProperty("tabClipranking")]
    internal virtual TabPage tabClipranking { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

    [field: AccessedThroughProperty("tabCount")]
    internal virtual TabPage tabCount { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

    [field: AccessedThroughProperty("Ctr_clipranking1")]
    internal virtual ctr_clipranking Ctr_clipranking1 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

    [field: AccessedThroughProperty("Ctr_totalnumbers1")]
    internal virtual ctr_totalnumbers Ctr_totalnumbers1 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

    internal virtual ComboBox cbxConnectionStrings
    {
      get => this._cbxConnectionStrings;
      [MethodImpl(MethodImplOptions.Synchronized)] set
      {
        EventHandler eventHandler = new EventHandler(this.cbxConnectionStrings_SelectedValueChanged);
        ComboBox comboBox = this._cbxConnectionStrings;
        if (comboBox != null)
          comboBox.SelectedValueChanged -= eventHandler;
        this._cbxConnectionStrings = value;
        comboBox = this._cbxConnectionStrings;
        if (comboBox != null)
          comboBox.SelectedValueChanged += eventHandler;
      }
    }

    [field: AccessedThroughProperty("Label1")]
    internal virtual Label Label1 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

    [field: AccessedThroughProperty("panDBcon")]
    internal virtual Panel panDBcon { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

    [field: AccessedThroughProperty("lblNoDBConectionConfigured")]
    internal virtual Label lblNoDBConectionConfigured { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

    [field: AccessedThroughProperty("PictureBox1")]
    internal virtual PictureBox PictureBox1 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

    private void Frm_Main_FormClosing(object sender, FormClosingEventArgs e)
    {
      string Text1 = "==================== CLOSE PROGRAMM ========================";
      string User = "default_user";
      LogMessageWriter.WriteEventLogmessage(ref Text1, ref User);
    }

    private void Frm_Main_Load(object sender, EventArgs e)
    {
      string Text1 = "==================== START PROGRAMM ========================";
      string User = "default_user";
      LogMessageWriter.WriteEventLogmessage(ref Text1, ref User);
      Frm_Main.Config = Helper.LoadSettings();
      if (!Frm_Main.Config.General_UpgradeSettings)
      {
        if (MessageBox.Show(DORLELIO.Cliptest.ClipReporting.My.Resources.Global_Resource.FrmMain_NewVersionText, DORLELIO.Cliptest.ClipReporting.My.Resources.Global_Resource.FrmMain_NewVersionHead, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
        {
          DORLELIO.Cliptest.ClipReporting.My.MySettingsProperty.Settings.Upgrade();
          Helper.SaveSettings(Frm_Main.Config);
        }
        Frm_Main.Config.General_UpgradeSettings = true;
      }
      if (!this.checksettings())
        MessageBox.Show(DORLELIO.Cliptest.ClipReporting.My.Resources.Global_Resource.FrmMain_VersionConflictedText, DORLELIO.Cliptest.ClipReporting.My.Resources.Global_Resource.FrmMain_VersionConflictedHead, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
      this.VersionToolStripStatusLabel.Text = DORLELIO.Cliptest.ClipReporting.My.MyProject.Application.Info.Version.ToString();
      Frm_Main._GlobalDataSet = new GlobalDataSet();
      this.reloadConnectionStringList();
    }

    private void AboutToolStripMenuItem_Click(object sender, EventArgs e)
    {
      AboutBox aboutBox = new AboutBox();
      int num = (int) aboutBox.ShowDialog();
    }

    private void DatabaseToolStripMenuItem_Click(object sender, EventArgs e)
    {
      this.cbxConnectionStrings.DataSource = (object) null;
      DatabaseSettingForm databaseSettingForm = new DatabaseSettingForm();
      IWin32Window owner = (IWin32Window) this;
      int num = (int) databaseSettingForm.ShowDialog(owner);
      this.reloadConnectionStringList();
    }

    private void CloseToolStripMenuItem_Click(object sender, EventArgs e) => this.Close();

    private void GeneralToolStripMenuItem_Click(object sender, EventArgs e)
    {
      GeneralSettingForm generalSettingForm = new GeneralSettingForm();
      int num = (int) generalSettingForm.ShowDialog();
    }

    private void reloadConnectionStringList()
    {
      System.Data.DataTable dataTable = Helper.ListToDataTable(Frm_Main.Config.ProductionServerConnectionStringTable);
      if (dataTable.Rows.Count > 0)
      {
        this.noDBConnectionConfigured = false;
        this.cbxConnectionStrings.DisplayMember = "Name";
        this.cbxConnectionStrings.ValueMember = "ConnectionString";
        this.cbxConnectionStrings.DataSource = (object) dataTable;
        this.cbxConnectionStrings.BringToFront();
      }
      else
      {
        this.lblNoDBConectionConfigured.BringToFront();
        this.noDBConnectionConfigured = true;
      }
    }

    private void cbxConnectionStrings_SelectedValueChanged(object sender, EventArgs e)
    {
      if (!this.noDBConnectionConfigured & this.cbxConnectionStrings.DataSource != null)
        Frm_Main.Config.ProductionServerDBConnectionString = this.cbxConnectionStrings.SelectedValue.ToString();
      else
        Frm_Main.Config.ProductionServerDBConnectionString = string.Empty;
    }

    private bool checksettings() => true;

    public Frm_Main()
    {
      this.FormClosing += new FormClosingEventHandler(this.Frm_Main_FormClosing);
      this.Load += new EventHandler(this.Frm_Main_Load);
      this.noDBConnectionConfigured = true;
      int num1 = 1033;
      System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo(num1);
      System.Threading.Thread.CurrentThread.CurrentUICulture = cultureInfo;
      System.Threading.Thread.CurrentThread.CurrentCulture = cultureInfo;
      this.InitializeComponent();
    }

    [DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
      try
      {
        if (!disposing || this.components == null)
          return;
        this.components.Dispose();
      }
      finally
      {
        base.Dispose(disposing);
      }
    }

    [DebuggerStepThrough]
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof (Frm_Main));
      this.MenuStrip1 = new MenuStrip();
      this.FileToolStripMenuItem = new ToolStripMenuItem();
      this.CloseToolStripMenuItem = new ToolStripMenuItem();
      this.SettingsToolStripMenuItem = new ToolStripMenuItem();
      this.DatabaseToolStripMenuItem = new ToolStripMenuItem();
      this.GeneralToolStripMenuItem = new ToolStripMenuItem();
      this.HelpToolStripMenuItem = new ToolStripMenuItem();
      this.AboutToolStripMenuItem = new ToolStripMenuItem();
      this.LOGOToolStripMenuItem = new ToolStripMenuItem();
      this.StatusStrip1 = new StatusStrip();
      this.VersionToolStripStatusLabel = new ToolStripStatusLabel();
      this.TableLayoutPanel1 = new TableLayoutPanel();
      this.Label1 = new Label();
      this.tab = new TabControl();
      this.tabInfo = new TabPage();
      this.PictureBox1 = new PictureBox();
      this.tabClipranking = new TabPage();
      this.Ctr_clipranking1 = new ctr_clipranking();
      this.tabCount = new TabPage();
      this.Ctr_totalnumbers1 = new ctr_totalnumbers();
      this.panDBcon = new Panel();
      this.lblNoDBConectionConfigured = new Label();
      this.cbxConnectionStrings = new ComboBox();
      this.MenuStrip1.SuspendLayout();
      this.StatusStrip1.SuspendLayout();
      this.TableLayoutPanel1.SuspendLayout();
      this.tab.SuspendLayout();
      this.tabInfo.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize) this.PictureBox1).BeginInit();
      this.tabClipranking.SuspendLayout();
      this.tabCount.SuspendLayout();
      this.panDBcon.SuspendLayout();
      this.SuspendLayout();
      this.MenuStrip1.Items.AddRange(new ToolStripItem[4]
      {
        (ToolStripItem) this.FileToolStripMenuItem,
        (ToolStripItem) this.SettingsToolStripMenuItem,
        (ToolStripItem) this.HelpToolStripMenuItem,
        (ToolStripItem) this.LOGOToolStripMenuItem
      });
      resources.ApplyResources((object) this.MenuStrip1, "MenuStrip1");
      this.MenuStrip1.Name = "MenuStrip1";
      this.FileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[1]
      {
        (ToolStripItem) this.CloseToolStripMenuItem
      });
      resources.ApplyResources((object) this.FileToolStripMenuItem, "FileToolStripMenuItem");
      this.FileToolStripMenuItem.Name = "FileToolStripMenuItem";
      resources.ApplyResources((object) this.CloseToolStripMenuItem, "CloseToolStripMenuItem");
      this.CloseToolStripMenuItem.Name = "CloseToolStripMenuItem";
      this.SettingsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[2]
      {
        (ToolStripItem) this.DatabaseToolStripMenuItem,
        (ToolStripItem) this.GeneralToolStripMenuItem
      });
      resources.ApplyResources((object) this.SettingsToolStripMenuItem, "SettingsToolStripMenuItem");
      this.SettingsToolStripMenuItem.Name = "SettingsToolStripMenuItem";
      this.DatabaseToolStripMenuItem.Name = "DatabaseToolStripMenuItem";
      resources.ApplyResources((object) this.DatabaseToolStripMenuItem, "DatabaseToolStripMenuItem");
      this.GeneralToolStripMenuItem.Name = "GeneralToolStripMenuItem";
      resources.ApplyResources((object) this.GeneralToolStripMenuItem, "GeneralToolStripMenuItem");
      this.HelpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[1]
      {
        (ToolStripItem) this.AboutToolStripMenuItem
      });
      resources.ApplyResources((object) this.HelpToolStripMenuItem, "HelpToolStripMenuItem");
      this.HelpToolStripMenuItem.Name = "HelpToolStripMenuItem";
      this.AboutToolStripMenuItem.Name = "AboutToolStripMenuItem";
      resources.ApplyResources((object) this.AboutToolStripMenuItem, "AboutToolStripMenuItem");
      this.LOGOToolStripMenuItem.Alignment = ToolStripItemAlignment.Right;
      this.LOGOToolStripMenuItem.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.LOGOToolStripMenuItem.Image = (System.Drawing.Image) DORLELIO.Cliptest.ClipReporting.My.Resources.Resources.logo_klein;
      resources.ApplyResources((object) this.LOGOToolStripMenuItem, "LOGOToolStripMenuItem");
      this.LOGOToolStripMenuItem.Name = "LOGOToolStripMenuItem";
      this.StatusStrip1.Items.AddRange(new ToolStripItem[1]
      {
        (ToolStripItem) this.VersionToolStripStatusLabel
      });
      resources.ApplyResources((object) this.StatusStrip1, "StatusStrip1");
      this.StatusStrip1.Name = "StatusStrip1";
      this.VersionToolStripStatusLabel.Name = "VersionToolStripStatusLabel";
      resources.ApplyResources((object) this.VersionToolStripStatusLabel, "VersionToolStripStatusLabel");
      resources.ApplyResources((object) this.TableLayoutPanel1, "TableLayoutPanel1");
      this.TableLayoutPanel1.Controls.Add((Control) this.Label1, 0, 1);
      this.TableLayoutPanel1.Controls.Add((Control) this.tab, 0, 0);
      this.TableLayoutPanel1.Controls.Add((Control) this.panDBcon, 1, 1);
      this.TableLayoutPanel1.Name = "TableLayoutPanel1";
      resources.ApplyResources((object) this.Label1, "Label1");
      this.Label1.ForeColor = System.Drawing.Color.Black;
      this.Label1.Name = "Label1";
      this.TableLayoutPanel1.SetColumnSpan((Control) this.tab, 2);
      this.tab.Controls.Add((Control) this.tabInfo);
      this.tab.Controls.Add((Control) this.tabClipranking);
      this.tab.Controls.Add((Control) this.tabCount);
      resources.ApplyResources((object) this.tab, "tab");
      this.tab.Name = "tab";
      this.tab.SelectedIndex = 0;
      this.tabInfo.BackColor = System.Drawing.SystemColors.Control;
      this.tabInfo.Controls.Add((Control) this.PictureBox1);
      resources.ApplyResources((object) this.tabInfo, "tabInfo");
      this.tabInfo.Name = "tabInfo";
      resources.ApplyResources((object) this.PictureBox1, "PictureBox1");
      this.PictureBox1.Image = (System.Drawing.Image) DORLELIO.Cliptest.ClipReporting.My.Resources.Resources.clipreporting;
      this.PictureBox1.Name = "PictureBox1";
      this.PictureBox1.TabStop = false;
      this.tabClipranking.BackColor = System.Drawing.SystemColors.Control;
      this.tabClipranking.Controls.Add((Control) this.Ctr_clipranking1);
      resources.ApplyResources((object) this.tabClipranking, "tabClipranking");
      this.tabClipranking.Name = "tabClipranking";
      resources.ApplyResources((object) this.Ctr_clipranking1, "Ctr_clipranking1");
      this.Ctr_clipranking1.Name = "Ctr_clipranking1";
      this.tabCount.BackColor = System.Drawing.SystemColors.Control;
      this.tabCount.Controls.Add((Control) this.Ctr_totalnumbers1);
      resources.ApplyResources((object) this.tabCount, "tabCount");
      this.tabCount.Name = "tabCount";
      resources.ApplyResources((object) this.Ctr_totalnumbers1, "Ctr_totalnumbers1");
      this.Ctr_totalnumbers1.Name = "Ctr_totalnumbers1";
      this.panDBcon.Controls.Add((Control) this.lblNoDBConectionConfigured);
      this.panDBcon.Controls.Add((Control) this.cbxConnectionStrings);
      resources.ApplyResources((object) this.panDBcon, "panDBcon");
      this.panDBcon.Name = "panDBcon";
      resources.ApplyResources((object) this.lblNoDBConectionConfigured, "lblNoDBConectionConfigured");
      this.lblNoDBConectionConfigured.ForeColor = System.Drawing.Color.Maroon;
      this.lblNoDBConectionConfigured.Name = "lblNoDBConectionConfigured";
      resources.ApplyResources((object) this.cbxConnectionStrings, "cbxConnectionStrings");
      this.cbxConnectionStrings.DropDownStyle = ComboBoxStyle.DropDownList;
      this.cbxConnectionStrings.FormattingEnabled = true;
      this.cbxConnectionStrings.Name = "cbxConnectionStrings";
      resources.ApplyResources((object) this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add((Control) this.TableLayoutPanel1);
      this.Controls.Add((Control) this.StatusStrip1);
      this.Controls.Add((Control) this.MenuStrip1);
      this.MainMenuStrip = this.MenuStrip1;
      this.Name = nameof (Frm_Main);
      this.MenuStrip1.ResumeLayout(false);
      this.MenuStrip1.PerformLayout();
      this.StatusStrip1.ResumeLayout(false);
      this.StatusStrip1.PerformLayout();
      this.TableLayoutPanel1.ResumeLayout(false);
      this.tab.ResumeLayout(false);
      this.tabInfo.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize) this.PictureBox1).EndInit();
      this.tabClipranking.ResumeLayout(false);
      this.tabCount.ResumeLayout(false);
      this.panDBcon.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
