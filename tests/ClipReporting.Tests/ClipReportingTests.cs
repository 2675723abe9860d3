/*
 * Drives the reporting program's forms on screen without a database. It covers named connections,
 * testing a connection, saving general settings, the main window's connection list and the report
 * error path. Each test points the program's static configuration, settings folder and data set at
 * a temporary folder of its own and removes it afterwards. Modal dialogs are answered by Answer,
 * which must be armed before the action that opens them, and errors are checked in the error log
 * files under that folder.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DORLELIO.Cliptest.ClipReporting;
using DORLELIO.Cliptest.ClipReporting.My.Resources;
using DORLELIO.Library.Settings;

namespace Cliptest.Tests
{
    // 001 under Mono with an X display (xvfb-run): the forms are driven as a user would; no SQL Server here.
    public sealed class ClipReportingTests : IDisposable
    {
        /// <summary>
        /// Port 1 on loopback with a two-second connect timeout makes every connection attempt fail
        /// quickly.
        /// </summary>
        private const string NoServer = "Server=127.0.0.1,1;Database=Cliptest;UID=u;PWD=p;Connect Timeout=2";
        private readonly string dir = Path.Combine(Path.GetTempPath(), "cliprep-" + Guid.NewGuid().ToString("N"));

        public ClipReportingTests() => UseFolder(dir);

        // The program's settings and data set, on a folder of the test's own with the error log in its "log" folder.
        internal static void UseFolder(string dir)
        {
            // Every static that the forms read is replaced here, so nothing from an earlier test
            // carries over.
            Directory.CreateDirectory(dir);
            SettingsBase.DefaultFolder = dir;
            Frm_Main.Config = Settings.GetDefaults();
            Frm_Main.Config.generalErrorlogPath = Directory.CreateDirectory(Path.Combine(dir, "log")).FullName;
            Frm_Main._GlobalDataSet = new GlobalDataSet();
        }

        public void Dispose() => Directory.Delete(dir, true);

        /// <summary>
        /// Joins all error log files below the test folder, whichever subfolder they were written
        /// to.
        /// </summary>
        private string Log => string.Concat(Directory.GetFiles(dir, "*ErrorLogFile.txt", SearchOption.AllDirectories).Select(File.ReadAllText));

        // Answers the next modal dialog (LoginForm, MessageBox) once it is shown.
        internal static void Answer(Action<Form> user)
        {
            // A WinForms timer ticks on the UI thread, so it keeps firing inside the modal loop
            // that PerformClick enters. Every 50 ms it looks for the newest modal form.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                if (dialog == null)
                    return;
                // The timer is disposed before the action runs, so each Answer handles exactly one
                // dialog even if answering opens another.
                timer.Dispose();
                user(dialog);
            };
            timer.Start();
        }

        /// <summary>
        /// Fills a LoginForm with the given name and server, a fixed database and fixed
        /// credentials, then confirms it.
        /// </summary>
        private static Action<Form> Login(string name, string server) => dialog =>
        {
            var login = (LoginForm)dialog;
            login.tbx_name.Text = name;
            login.tbx_server.Text = server;
            login.tbx_database.Text = "Cliptest";
            login.tbx_user.Text = "u";
            login.tbx_password.Text = "p";
            login.OK.PerformClick();
        };

        [Fact]
        public void NamedConnectionsAreAddedEditedDeletedAndStoredEncrypted()
        {
            using (var form = new DatabaseSettingForm())
            {
                form.Show();
                var grid = form.dgvProductionServerConnections;
                // Two connections are added and the first is edited to server srv9 under the same
                // name. The second is then deleted after confirming, and the table is saved.
                Answer(Login("Line 1", "srv1"));
                form.btnAdd.PerformClick();
                Answer(Login("Line 2", "srv2"));
                form.btnAdd.PerformClick();
                // CurrentCell selects the row that Edit and Delete act on.
                grid.CurrentCell = grid.Rows[0].Cells["Name"];
                Answer(Login("Line 1", "srv9"));
                form.btnEdit.PerformClick();
                grid.CurrentCell = grid.Rows[1].Cells["Name"];
                Answer(d => d.DialogResult = DialogResult.OK);
                form.btnDelete.PerformClick();
                form.btnSave.PerformClick();
            }

            var stored = Helper.LoadSettings().ProductionServerConnectionStringTable;
            // No stored entry may contain the server text in plain form. Decoding them must give
            // one row with the connection string built from the form fields.
            Assert.DoesNotContain(stored, s => s.Contains("srv"));
            var row = Assert.Single(Helper.ListToDataTable(stored).Rows.Cast<System.Data.DataRow>());
            Assert.Equal("Line 1", row["Name"]);
            Assert.Equal("Server=srv9;Database=Cliptest;UID=u;PWD=p", row["ConnectionString"]);
        }

        [Fact]
        public void AStoredConnectionWithABarInItsPasswordStillLoads()
        {
            // The stored entry is bar-separated, and its password field holds a bar itself, which
            // must not stop the row from being read with its name.
            var stored = new System.Collections.Generic.List<string> { Helper.Encrypt("1|Line 1|srv|Cliptest|u|p|q|Server=srv;PWD=p|q") };
            var row = Assert.Single(Helper.ListToDataTable(stored).Rows.Cast<System.Data.DataRow>());
            Assert.Equal("Line 1", row["Name"]);
        }

        [Fact]
        public void ConnectionTestMarksAnEmptyServerAndReportsAnUnreachableOne()
        {
            using (var form = new LoginForm { ConnectionName = "Line 1", Database = "Cliptest", Username = "u", Password = "p" })
            {
                form.Show();
                // With the server box empty no dialog is expected: the box is only marked
                // MistyRose, and the click returns without Answer armed.
                form.btn_testconnection.PerformClick();
                Assert.Equal(Color.MistyRose, form.tbx_server.BackColor);

                string caption = null;
                form.tbx_server.Text = "127.0.0.1,1";
                Answer(d => { caption = d.Text; d.Close(); });
                form.btn_testconnection.PerformClick();
                Assert.Equal(Global_Resource.FrmLogin_DatabaseConTextFailedHead, caption);
                Assert.Contains("Testconnection was NOT successfull!", Log);
            }
        }

        [Fact]
        public void GeneralSettingsAreSavedAndReadBackWithTheChosenLanguage()
        {
            // The language starts as 1031, so the 1033 read back from disk shows that the choice
            // was saved.
            Frm_Main.Config.General_LanguageCodePage = 1031;
            using (var form = new GeneralSettingForm())
            {
                form.Show();
                Assert.Equal(Frm_Main.Config.generalErrorlogPath, form.txtErrorlogPath.Text);
                // Single fails unless exactly one offered culture has LCID 1033.
                form.LanguageComboBox.SelectedItem = form.LanguageComboBox.Items.Cast<CultureInfo>().Single(c => c.LCID == 1033);
                form.btnSave.PerformClick();
            }

            var read = Helper.LoadSettings();
            Assert.Equal(1033, read.General_LanguageCodePage);
            Assert.Equal(Path.Combine(dir, "log"), read.generalErrorlogPath);
        }

        [Fact]
        public void MainWindowOffersTheStoredConnections()
        {
            var config = Settings.GetDefaults();
            config.General_UpgradeSettings = true;
            config.ProductionServerConnectionStringTable.Add(Helper.Encrypt("|Line 1|srv1|Cliptest|u|p|" + NoServer));
            Helper.SaveSettings(config);
            using (var form = new Frm_Main())
            {
                form.Show();
                Assert.Equal("Line 1", form.cbxConnectionStrings.Text);
                Assert.Equal(NoServer, Frm_Main.Config.ProductionServerDBConnectionString);
            }
        }

        [Theory]
        [InlineData(typeof(ctr_clipranking))]
        [InlineData(typeof(ctr_totalnumbers))]
        public void ReportWithoutServerShowsTheError(Type report)
        {
            // For each report control, the failed query must show the report error dialog, show
            // lblNoData, and log the click handler's name.
            Frm_Main.Config.ProductionServerDBConnectionString = NoServer;
            using (var form = new Form())
            {
                var control = (UserControl)Activator.CreateInstance(report);
                form.Controls.Add(control);
                form.Show();
                string caption = null;
                Answer(d => { caption = d.Text; d.Close(); });
                ((Button)control.Controls.Find("btn_generatereport", true).Single()).PerformClick();
                Assert.Equal(Global_Resource.Global_ErrorDuringReportGenerationHead, caption);
                Assert.True(control.Controls.Find("lblNoData", true).Single().Visible);
                Assert.Contains("btn_generatereport_Click", Log);
            }
        }
    }
}
