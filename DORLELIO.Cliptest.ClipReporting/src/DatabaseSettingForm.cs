/*
 * Lets the user maintain the list of production server connections kept in Frm_Main.Config. On
 * load the list is copied into a DataTable that backs the grid. The Add, Edit and Delete handlers
 * change only that table, and Add and Edit collect their values through a LoginForm dialog.
 * Nothing reaches the configuration until Save turns the table back into a list and writes the
 * settings; Cancel closes after a confirmation and drops the table.
 */
using DORLELIO.Cliptest.ClipReporting.My.Resources;
using System;
using System.Data;
using System.Windows.Forms;

namespace DORLELIO.Cliptest.ClipReporting;

public partial class DatabaseSettingForm : Form
{
    /// <summary>
    /// Working copy of the connection list, created in the Load handler; every command reads or
    /// changes it, and Save alone writes it back.
    /// </summary>
    private DataTable dataSource;

    public DatabaseSettingForm()
    {
        // Only the Load handler is hooked here; the button Click handlers are attached by the
        // designer property setters when InitializeComponent assigns the buttons.
        Load += DatabaseSettingForm_Load;
        InitializeComponent();
    }

    private void DatabaseSettingForm_Load(object sender, EventArgs e)
    {
        dataSource = Helper.ListToDataTable(Frm_Main.Config.ProductionServerConnectionStringTable);
        dgvProductionServerConnections.DataSource = dataSource;
        // This typed table is built only to read its column names; hidden columns stay in the
        // grid, so the Edit handler can still read and write them by name.
        var ProductionServerConnectionStringTable = new GlobalDataSet.ProductionServerConnectionStringTableDataTable();
        // hide the columns that are not needed to change and to show
        dgvProductionServerConnections.Columns[ProductionServerConnectionStringTable.IDColumn.ColumnName].Visible = false;
        dgvProductionServerConnections.Columns[ProductionServerConnectionStringTable.PasswortColumn.ColumnName].Visible = false;
        dgvProductionServerConnections.Columns[ProductionServerConnectionStringTable.ConnectionStringColumn.ColumnName].Visible = false;
    }

    #region Commands

    private void btnDelete_Click(object sender, EventArgs e)
    {
        try
        {
            // The grid allows one selected full row, so CurrentRow is that row; it is null when
            // the grid has no current row, such as an empty list.
            if (dgvProductionServerConnections.CurrentRow is not null)
            {
                // Button2 is the default, so pressing Enter cancels the deletion.
                if (MessageBox.Show(Global_Resource.FrmDatabaseSettings_DeleteSelectedEntryText, Global_Resource.FrmDatabaseSettings_DeleteSelectedEntryHead, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK)
                {
                    // The grid is bound to dataSource, so DataBoundItem is a DataRowView;
                    // Rows.Remove takes its row out of the table at once instead of marking it
                    // deleted.
                    dataSource.Rows.Remove(((DataRowView)dgvProductionServerConnections.CurrentRow.DataBoundItem).Row);
                }
            }
            else
            {
                MessageBox.Show(Global_Resource.FrmDatabaseSettings_NoRowSelectedToDeleteText, Global_Resource.FrmDatabaseSettings_NoRowSelectedToDeleteHead, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
            }
        }
        catch (Exception ex)
        {
            LogMessageWriter.WriteLogmessage("Error: New connectionstring cannot deleted in settings.", "DatabaseSettingForm", "btnDelete_Click");
            MessageBox.Show(string.Format(Global_Resource.FrmDatabaseSettings_ErrorDuringConStringDeletionText, Environment.NewLine, ex.Message), Global_Resource.FrmDatabaseSettings_ErrorDuringConStringDeletionHead, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
        }
    }

    private void btnAdd_Click(object sender, EventArgs e)
    {
        try
        {
            var frm_DBLogin = new LoginForm();
            if (frm_DBLogin.ShowDialog() == DialogResult.OK)
            {
                // The new row stays detached from the table until Rows.Add, which is where a
                // constraint violation is raised.
                var dataRow = dataSource.NewRow();
                var tbl = new GlobalDataSet.ProductionServerConnectionStringTableDataTable();
                dataRow[tbl.NameColumn.ColumnName] = frm_DBLogin.ConnectionName;
                dataRow[tbl.ServerColumn.ColumnName] = frm_DBLogin.ServerName;
                dataRow[tbl.DatabaseColumn.ColumnName] = frm_DBLogin.Database;
                dataRow[tbl.UserColumn.ColumnName] = frm_DBLogin.Username;
                dataRow[tbl.PasswortColumn.ColumnName] = frm_DBLogin.Password;
                dataRow[tbl.ConnectionStringColumn.ColumnName] = frm_DBLogin.ConnectionString;
                dataSource.Rows.Add(dataRow);
            }
        }
        catch (ConstraintException)
        {
            // A ConstraintException from Rows.Add is shown as a non-unique name message and,
            // unlike other errors, is not logged.
            MessageBox.Show(Global_Resource.FrmDatabaseSettings_NameOfConStringMustUniqueText, Global_Resource.FrmDatabaseSettings_NameOfConStringMustUniqueHead, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
        }
        catch (Exception ex)
        {
            LogMessageWriter.WriteLogmessage("Error: New connection-string cannot saved in settings.", "DatabaseSettingForm", "btnAdd_Click");
            MessageBox.Show(string.Format(Global_Resource.FrmDatabaseSettings_ErrorDuringConStringAddingText, Environment.NewLine, ex.Message), Global_Resource.FrmDatabaseSettings_ErrorDuringConStringAddingHead, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
        }
    }

    private void btnEdit_Click(object sender, EventArgs e)
    {
        var frm_DBLogin = new LoginForm();
        try
        {
            if (dgvProductionServerConnections.CurrentRow is null)
            {
                MessageBox.Show(Global_Resource.FrmDatabaseSettings_NoRowSelectedToEditText, Global_Resource.FrmDatabaseSettings_NoRowSelectedToEditHead, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
            }
            else
            {
                var dgvRow = dgvProductionServerConnections.CurrentRow;
                var tbl = new GlobalDataSet.ProductionServerConnectionStringTableDataTable();
                // The dialog is prefilled from the current row, including the hidden password; the
                // connection string is not passed in and is only taken back after OK.
                frm_DBLogin.ConnectionName = dgvRow.Cells[tbl.NameColumn.ColumnName].Value.ToString();
                frm_DBLogin.ServerName = dgvRow.Cells[tbl.ServerColumn.ColumnName].Value.ToString();
                frm_DBLogin.Database = dgvRow.Cells[tbl.DatabaseColumn.ColumnName].Value.ToString();
                frm_DBLogin.Username = dgvRow.Cells[tbl.UserColumn.ColumnName].Value.ToString();
                frm_DBLogin.Password = dgvRow.Cells[tbl.PasswortColumn.ColumnName].Value.ToString();
                if (frm_DBLogin.ShowDialog() == DialogResult.OK)
                {
                    // These writes change the bound row in dataSource, not the configuration; a
                    // cancelled dialog leaves the row as it was.
                    dgvRow.Cells[tbl.NameColumn.ColumnName].Value = frm_DBLogin.ConnectionName;
                    dgvRow.Cells[tbl.ServerColumn.ColumnName].Value = frm_DBLogin.ServerName;
                    dgvRow.Cells[tbl.DatabaseColumn.ColumnName].Value = frm_DBLogin.Database;
                    dgvRow.Cells[tbl.UserColumn.ColumnName].Value = frm_DBLogin.Username;
                    dgvRow.Cells[tbl.PasswortColumn.ColumnName].Value = frm_DBLogin.Password;
                    dgvRow.Cells[tbl.ConnectionStringColumn.ColumnName].Value = frm_DBLogin.ConnectionString;
                }
            }
        }
        catch (ConstraintException)
        {
            MessageBox.Show(Global_Resource.FrmDatabaseSettings_NameOfConStringMustUniqueText, Global_Resource.FrmDatabaseSettings_NameOfConStringMustUniqueHead, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
        }
        catch (Exception ex)
        {
            LogMessageWriter.WriteLogmessage("Error: Edit connection-string cannot saved in settings.", "DatabaseSettingForm", "btnEdit_Click");
            MessageBox.Show(string.Format(Global_Resource.FrmDatabaseSettings_ErrorDuringConStringEditText, Environment.NewLine, ex.Message), Global_Resource.FrmDatabaseSettings_ErrorDuringConStringEditHead, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
        }
    }

    private void btnSave_Click(object sender, EventArgs e)
    {
        // The whole table replaces the configured list, untouched rows included; Close runs only
        // after SaveSettings returns, and an exception here leaves the form open because nothing
        // catches it.
        Frm_Main.Config.ProductionServerConnectionStringTable = Helper.DataTableToList(dataSource);
        Helper.SaveSettings(Frm_Main.Config);
        Close();
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
        // Button2 is the default, so Enter keeps the form open; on OK the changes in dataSource
        // are lost because nothing writes them back.
        if (MessageBox.Show(Global_Resource.Global_CloseWithoutSaveText, Global_Resource.Global_CloseWithoutSaveHead, MessageBoxButtons.OKCancel, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button2) == DialogResult.OK)
        {
            Close();
        }
    }

    #endregion
}
