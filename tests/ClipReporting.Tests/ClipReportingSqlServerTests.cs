/*
 * Drives the login form and both report controls against a SQL Server reached through the
 * SqlServerStandIn fixture, using its port and sa password. Each test gets a new temporary folder
 * through ClipReportingTests.UseFolder, which resets the shared static configuration, and the
 * folder is deleted afterwards. The report test first writes COM_OGC.ClipLog rows through the
 * fixture, then points the configuration at that database and reads both result grids.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DORLELIO.Cliptest.ClipReporting;
using DORLELIO.Cliptest.ClipReporting.My.Resources;

// Both test classes set 001's static configuration (Frm_Main.Config, SettingsBase.DefaultFolder): they run one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cliptest.Tests
{
    // 001 under Mono against the SQL Server stand-in (stubs/SqlServer) with 042's Cliptest database:
    // the connection test and both reports, computed from COM_OGC.ClipLog rows that the test writes.
    public sealed class ClipReportingSqlServerTests : IClassFixture<SqlServerStandIn>, IDisposable
    {
        private readonly SqlServerStandIn server;
        /// <summary>
        /// xUnit makes a new instance per test, so every test writes its settings and error log to
        /// a folder of its own.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "cliprep-" + Guid.NewGuid().ToString("N"));

        public ClipReportingSqlServerTests(SqlServerStandIn server)
        {
            this.server = server;
            ClipReportingTests.UseFolder(dir);
        }

        public void Dispose() => Directory.Delete(dir, true);

        [Fact]
        public void ConnectionTestSucceedsAndAWrongPasswordShowsTheLoginError()
        {
            // The server name uses the host,port form so the connection reaches the fixture's
            // port.
            using (var form = new LoginForm { ConnectionName = "Line 1", ServerName = "127.0.0.1," + server.Port, Database = "Cliptest", Username = "sa", Password = SqlServerStandIn.Password })
            {
                form.Show();
                string caption = null;
                // Answer is armed before the click because PerformClick does not return until the
                // modal result dialog is closed.
                ClipReportingTests.Answer(d => { caption = d.Text; d.Close(); });
                form.btn_testconnection.PerformClick();
                Assert.Equal(Global_Resource.FrmLogin_DatabaseConTextOKHead, caption);

                form.tbx_password.Text = "wrong";
                ClipReportingTests.Answer(d => { caption = d.Text; d.Close(); });
                form.btn_testconnection.PerformClick();
                Assert.Equal(Global_Resource.FrmLogin_DatabaseConTextFailedHead, caption);
                // The rejected login must also leave the server's login error in an error log file
                // under the test folder.
                Assert.Contains("Login failed for user 'sa'", string.Concat(Directory.GetFiles(dir, "*ErrorLogFile.txt", SearchOption.AllDirectories).Select(File.ReadAllText)));
            }
        }

        [Fact]
        public void ReportsAreComputedFromTheClipLogOfTwoBoards()
        {
            // Expected totals from these rows: BoardA/A1 has 3+4=7 triggers over two rows,
            // BoardB/B1 has 2 over one row, and BoardA/A2 has 1 over one row. BoardA covers KSK1
            // and KSK2, and BoardB covers only KSK3.
            var rows = new[] { ("WP1", "BoardA", "KSK1", "A1", 3), ("WP1", "BoardA", "KSK2", "A1", 4), ("WP1", "BoardA", "KSK2", "A2", 1), ("WP2", "BoardB", "KSK3", "B1", 2) };
            foreach (var (workplace, board, ksk, key, triggers) in rows)
                server.Query("Cliptest", "INSERT INTO COM_OGC.ClipLog (ID, SwitchKey_Number, Workplace, Board, KSK, KSKType, LED, TriggerCount, X_Axis, Y_Axis, ProcessStatus, TestDuration, CreateTime) VALUES (@p0, @p1, @p2, @p3, @p4, 'ORDER', 1, @p5, '1', '2', 'OK', 5, @p6)",
                    Guid.NewGuid(), key, workplace, board, ksk, triggers, DateTime.Now);
            Frm_Main.Config.ProductionServerDBConnectionString = $"Server=127.0.0.1,{server.Port};Database=Cliptest;UID=sa;PWD={SqlServerStandIn.Password}";

            using (var form = new Form())
            {
                var ranking = new ctr_clipranking();
                var totals = new ctr_totalnumbers();
                form.Controls.Add(ranking);
                form.Controls.Add(totals);
                form.Show();
                // Both controls get a range from yesterday to tomorrow, so rows stamped with
                // DateTime.Now fall inside it. Single fails if a control name is missing or
                // repeated.
                foreach (var control in new UserControl[] { ranking, totals })
                {
                    ((DateTimePicker)control.Controls.Find("dtp_begin", true).Single()).Value = DateTime.Now.AddDays(-1);
                    ((DateTimePicker)control.Controls.Find("dtp_end", true).Single()).Value = DateTime.Now.AddDays(1);
                    ((Button)control.Controls.Find("btn_generatereport", true).Single()).PerformClick();
                }

                var ranked = ((DataGridView)ranking.Controls.Find("dgv", true).Single()).Rows.Cast<DataGridViewRow>()
                    .Select(r => ($"{r.Cells["Board"].Value}/{r.Cells["SwitchKey_Number"].Value}", Convert.ToInt32(r.Cells["SumOfTriggerCount"].Value), Convert.ToInt32(r.Cells["TestCount"].Value))).ToList();
                // The ranking comes in descending trigger sum, and A1 is one entry although its
                // rows lie on two KSKs.
                Assert.Equal(new[] { ("BoardA/A1", 7, 2), ("BoardB/B1", 2, 1), ("BoardA/A2", 1, 1) }, ranked);
                var boards = ((DataGridView)totals.Controls.Find("dgvBoards", true).Single()).Rows.Cast<DataGridViewRow>()
                    .Select(r => ($"{r.Cells["Board"].Value}", Convert.ToInt32(r.Cells["KSKCount"].Value))).ToList();
                // KSKCount counts distinct KSKs per board: 2 for BoardA and 1 for BoardB.
                Assert.Equal(new[] { ("BoardA", 2), ("BoardB", 1) }, boards);
            }
        }
    }
}
