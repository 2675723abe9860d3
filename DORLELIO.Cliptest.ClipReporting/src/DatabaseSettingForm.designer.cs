namespace DORLELIO.Cliptest.ClipReporting;

[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
public partial class DatabaseSettingForm : global::System.Windows.Forms.Form
{
    // Das Formular überschreibt den Löschvorgang, um die Komponentenliste zu bereinigen.
    [global::System.Diagnostics.DebuggerNonUserCode()]
    protected override void Dispose(bool disposing)
    {
        try
        {
            if (disposing && this.components is not null)
            {
                this.components.Dispose();
            }
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    // Wird vom Windows Form-Designer benötigt.
    private global::System.ComponentModel.IContainer components;
    // Hinweis: Die folgende Prozedur ist für den Windows Form-Designer erforderlich
    // Sie kann mit dem Windows Form-Designer modifiziert werden.
    // Verwenden Sie nicht den Code-Editor zur Bearbeitung.
    [global::System.Diagnostics.DebuggerStepThrough()]
    private void InitializeComponent()
    {
        var resources = new global::System.ComponentModel.ComponentResourceManager(typeof(DatabaseSettingForm));
        this.tblDBSetting = new global::System.Windows.Forms.TableLayoutPanel();
        this.btnCancel = new global::System.Windows.Forms.Button();
        this.btnSave = new global::System.Windows.Forms.Button();
        this.grpDBConConf = new global::System.Windows.Forms.GroupBox();
        this.tlpDBConConf = new global::System.Windows.Forms.TableLayoutPanel();
        this.dgvProductionServerConnections = new global::System.Windows.Forms.DataGridView();
        this.btnEdit = new global::System.Windows.Forms.Button();
        this.btnAdd = new global::System.Windows.Forms.Button();
        this.btnDelete = new global::System.Windows.Forms.Button();
        this.tblDBSetting.SuspendLayout();
        this.grpDBConConf.SuspendLayout();
        this.tlpDBConConf.SuspendLayout();
        ((global::System.ComponentModel.ISupportInitialize)this.dgvProductionServerConnections).BeginInit();
        this.SuspendLayout();
        // 
        // tblDBSetting
        // 
        resources.ApplyResources(this.tblDBSetting, "tblDBSetting");
        this.tblDBSetting.Controls.Add(this.btnCancel, 0, 1);
        this.tblDBSetting.Controls.Add(this.btnSave, 0, 1);
        this.tblDBSetting.Controls.Add(this.grpDBConConf, 0, 0);
        this.tblDBSetting.Name = "tblDBSetting";
        // 
        // btnCancel
        // 
        resources.ApplyResources(this.btnCancel, "btnCancel");
        this.btnCancel.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.UseVisualStyleBackColor = true;
        // 
        // btnSave
        // 
        resources.ApplyResources(this.btnSave, "btnSave");
        this.btnSave.Name = "btnSave";
        this.btnSave.UseVisualStyleBackColor = true;
        // 
        // grpDBConConf
        // 
        this.tblDBSetting.SetColumnSpan(this.grpDBConConf, 2);
        this.grpDBConConf.Controls.Add(this.tlpDBConConf);
        resources.ApplyResources(this.grpDBConConf, "grpDBConConf");
        this.grpDBConConf.Name = "grpDBConConf";
        this.grpDBConConf.TabStop = false;
        // 
        // tlpDBConConf
        // 
        resources.ApplyResources(this.tlpDBConConf, "tlpDBConConf");
        this.tlpDBConConf.Controls.Add(this.dgvProductionServerConnections, 0, 0);
        this.tlpDBConConf.Controls.Add(this.btnEdit, 3, 1);
        this.tlpDBConConf.Controls.Add(this.btnAdd, 2, 1);
        this.tlpDBConConf.Controls.Add(this.btnDelete, 1, 1);
        this.tlpDBConConf.Name = "tlpDBConConf";
        // 
        // dgvProductionServerConnections
        // 
        this.dgvProductionServerConnections.AllowUserToAddRows = false;
        this.dgvProductionServerConnections.AllowUserToDeleteRows = false;
        this.dgvProductionServerConnections.ColumnHeadersHeightSizeMode = global::System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        this.tlpDBConConf.SetColumnSpan(this.dgvProductionServerConnections, 4);
        resources.ApplyResources(this.dgvProductionServerConnections, "dgvProductionServerConnections");
        this.dgvProductionServerConnections.MultiSelect = false;
        this.dgvProductionServerConnections.Name = "dgvProductionServerConnections";
        this.dgvProductionServerConnections.ReadOnly = true;
        this.dgvProductionServerConnections.SelectionMode = global::System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
        // 
        // btnEdit
        // 
        resources.ApplyResources(this.btnEdit, "btnEdit");
        this.btnEdit.Name = "btnEdit";
        this.btnEdit.UseVisualStyleBackColor = true;
        // 
        // btnAdd
        // 
        resources.ApplyResources(this.btnAdd, "btnAdd");
        this.btnAdd.Name = "btnAdd";
        this.btnAdd.UseVisualStyleBackColor = true;
        // 
        // btnDelete
        // 
        resources.ApplyResources(this.btnDelete, "btnDelete");
        this.btnDelete.Name = "btnDelete";
        this.btnDelete.UseVisualStyleBackColor = true;
        // 
        // DatabaseSettingForm
        // 
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.btnCancel;
        this.Controls.Add(this.tblDBSetting);
        this.Name = "DatabaseSettingForm";
        this.tblDBSetting.ResumeLayout(false);
        this.grpDBConConf.ResumeLayout(false);
        this.tlpDBConConf.ResumeLayout(false);
        ((global::System.ComponentModel.ISupportInitialize)this.dgvProductionServerConnections).EndInit();
        this.ResumeLayout(false);
    }

    [global::System.Runtime.CompilerServices.AccessedThroughProperty("tblDBSetting")]
    private global::System.Windows.Forms.TableLayoutPanel _tblDBSetting;

    internal virtual global::System.Windows.Forms.TableLayoutPanel tblDBSetting
    {
        get
        {
            return this._tblDBSetting;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            this._tblDBSetting = value;
        }
    }

    [global::System.Runtime.CompilerServices.AccessedThroughProperty("grpDBConConf")]
    private global::System.Windows.Forms.GroupBox _grpDBConConf;

    internal virtual global::System.Windows.Forms.GroupBox grpDBConConf
    {
        get
        {
            return this._grpDBConConf;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            this._grpDBConConf = value;
        }
    }

    [global::System.Runtime.CompilerServices.AccessedThroughProperty("tlpDBConConf")]
    private global::System.Windows.Forms.TableLayoutPanel _tlpDBConConf;

    internal virtual global::System.Windows.Forms.TableLayoutPanel tlpDBConConf
    {
        get
        {
            return this._tlpDBConConf;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            this._tlpDBConConf = value;
        }
    }

    [global::System.Runtime.CompilerServices.AccessedThroughProperty("dgvProductionServerConnections")]
    private global::System.Windows.Forms.DataGridView _dgvProductionServerConnections;

    internal virtual global::System.Windows.Forms.DataGridView dgvProductionServerConnections
    {
        get
        {
            return this._dgvProductionServerConnections;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            this._dgvProductionServerConnections = value;
        }
    }

    [global::System.Runtime.CompilerServices.AccessedThroughProperty("btnEdit")]
    private global::System.Windows.Forms.Button _btnEdit;

    internal virtual global::System.Windows.Forms.Button btnEdit
    {
        get
        {
            return this._btnEdit;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            global::System.EventHandler value_EventHandler = this.btnEdit_Click;
            if (this._btnEdit is not null)
            {
                this._btnEdit.Click -= value_EventHandler;
            }

            this._btnEdit = value;
            if (this._btnEdit is not null)
            {
                this._btnEdit.Click += value_EventHandler;
            }
        }
    }

    [global::System.Runtime.CompilerServices.AccessedThroughProperty("btnAdd")]
    private global::System.Windows.Forms.Button _btnAdd;

    internal virtual global::System.Windows.Forms.Button btnAdd
    {
        get
        {
            return this._btnAdd;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            global::System.EventHandler value_EventHandler = this.btnAdd_Click;
            if (this._btnAdd is not null)
            {
                this._btnAdd.Click -= value_EventHandler;
            }

            this._btnAdd = value;
            if (this._btnAdd is not null)
            {
                this._btnAdd.Click += value_EventHandler;
            }
        }
    }

    [global::System.Runtime.CompilerServices.AccessedThroughProperty("btnDelete")]
    private global::System.Windows.Forms.Button _btnDelete;

    internal virtual global::System.Windows.Forms.Button btnDelete
    {
        get
        {
            return this._btnDelete;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            global::System.EventHandler value_EventHandler = this.btnDelete_Click;
            if (this._btnDelete is not null)
            {
                this._btnDelete.Click -= value_EventHandler;
            }

            this._btnDelete = value;
            if (this._btnDelete is not null)
            {
                this._btnDelete.Click += value_EventHandler;
            }
        }
    }

    [global::System.Runtime.CompilerServices.AccessedThroughProperty("btnCancel")]
    private global::System.Windows.Forms.Button _btnCancel;

    internal virtual global::System.Windows.Forms.Button btnCancel
    {
        get
        {
            return this._btnCancel;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            global::System.EventHandler value_EventHandler = this.btnCancel_Click;
            if (this._btnCancel is not null)
            {
                this._btnCancel.Click -= value_EventHandler;
            }

            this._btnCancel = value;
            if (this._btnCancel is not null)
            {
                this._btnCancel.Click += value_EventHandler;
            }
        }
    }

    [global::System.Runtime.CompilerServices.AccessedThroughProperty("btnSave")]
    private global::System.Windows.Forms.Button _btnSave;

    internal virtual global::System.Windows.Forms.Button btnSave
    {
        get
        {
            return this._btnSave;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            global::System.EventHandler value_EventHandler = this.btnSave_Click;
            if (this._btnSave is not null)
            {
                this._btnSave.Click -= value_EventHandler;
            }

            this._btnSave = value;
            if (this._btnSave is not null)
            {
                this._btnSave.Click += value_EventHandler;
            }
        }
    }
}
