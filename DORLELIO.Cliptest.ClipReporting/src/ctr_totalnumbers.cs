/*
 * Builds a report of how many distinct KSK values were logged per board within a date range,
 * optionally narrowed by workplace and KSK type text. On a button click, the handler loads ClipLog
 * rows into the table shared through Frm_Main._GlobalDataSet, then filters, groups and counts them
 * with LINQ. It shows the result in dgvBoards and as a horizontal bar chart in zgc, whose axes the
 * Load handler sets up beforehand. The grid's context menu writes its current rows to a
 * semicolon-separated file through export_data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using ZedGraph;
using DORLELIO.Cliptest.ClipReporting.My.Resources;

namespace DORLELIO.Cliptest.ClipReporting
{
    public partial class ctr_totalnumbers
    {
        public ctr_totalnumbers()
        {
            // Load is raised only when the control is first shown, after InitializeComponent has
            // created zgc, so subscribing before it is harmless.
            Load += ctr_totalnumbers2_Load;
            InitializeComponent();
        }

        /// <summary>
        /// A Text-type Y axis uses each point's Y value as an index into its label array, and
        /// BarBase.Y makes bars grow along X. The counts therefore lie on X and the board names on
        /// Y.
        /// </summary>
        private void ctr_totalnumbers2_Load(object sender, EventArgs e)
        {
            zgc.GraphPane.Title.Text = Global_Resource.CtrTotalNumbers_GraphText;
            zgc.GraphPane.XAxis.Title.Text = Global_Resource.CtrTotalNumbers_XAxisTitle;
            zgc.GraphPane.YAxis.Title.Text = Global_Resource.CtrTotalNumbers_YAxisTitle;
            zgc.GraphPane.YAxis.Type = AxisType.Text;
            zgc.GraphPane.BarSettings.Base = BarBase.Y;
            zgc.GraphPane.Legend.IsVisible = false;
            zgc.AxisChange();
            
        }

        /// <summary>
        /// Alternates row backgrounds by index, so rows 0, 1 and 2 become white, gray and white; it
        /// is called after the grid is rebound because rebinding recreates the rows.
        /// </summary>
        private void colorize()
        {
            if (Information.IsNothing(dgvBoards))
                return;
            foreach (DataGridViewRow row in dgvBoards.Rows)
            {
                if (row.Index % 2 == 1)
                {
                    row.DefaultCellStyle.BackColor = Color.LightGray;
                }
                else
                {
                    row.DefaultCellStyle.BackColor = Color.White;
                }
            }
        }
    

        private void btn_generatereport_Click(object sender, EventArgs e)
        {
            string workplace;
            string KSKType;
            var clipLog_TableAdapter = new GlobalDataSetTableAdapters.ClipLogTableAdapter();
            // The adapter's connection is replaced by one built from the configured production
            // server string before any fill.
            clipLog_TableAdapter.Connection = new System.Data.SqlClient.SqlConnection(Frm_Main.Config.ProductionServerDBConnectionString);
            try
            {
                // Fills the shared ClipLog table in Frm_Main._GlobalDataSet, and the query below
                // reads that whole table.
                clipLog_TableAdapter.FillByDateRange(Frm_Main._GlobalDataSet.ClipLog, dtp_begin.Value, dtp_end.Value);
                workplace = txt_workplace.Text;
                // An empty box becomes "*", which matches any value; otherwise the text is wrapped
                // as a substring pattern, so "A3" becomes "*A3*" and matches "XA3Y"; Like
                // wildcards typed by the user, such as ? or #, keep their pattern meaning.
                if (workplace == string.Empty)
                {
                    workplace = "*";
                }
                else
                {
                    workplace = "*" + workplace + "*";
                }

                KSKType = txt_KSKType.Text;
                if (KSKType == string.Empty)
                {
                    KSKType = "*";
                }
                else
                {
                    KSKType = "*" + KSKType + "*";
                }

                // Binary comparison makes matching case-sensitive; each board's count is the
                // number of distinct KSK values, so KSK values 1, 1, 2 give KSKCount 2; the query
                // is deferred, so Count, ToList and the foreach each enumerate it again.
                var query = from row in Frm_Main._GlobalDataSet.ClipLog
                            where LikeOperator.LikeString(row.KSKType, KSKType, CompareMethod.Binary) & LikeOperator.LikeString(row.Workplace, workplace, CompareMethod.Binary)
                            group row by row.Board into Boardgroup
                            let Type = Boardgroup.Key
                            let KSKCount = Boardgroup.Select(counter => counter.KSK).Distinct().Count()
                            orderby Type
                            select new { Board = Type, KSKCount };

                if (query.Count() != 0)
                {
                    // Datagridview mit dem Query Ergebnis füllen
                    dgvBoards.DataSource = query.ToList();
                    // The length works out to exactly the row count; labels[i] must line up with
                    // the Y value i given to the matching point.
                    var labels = new string[query.Count() - 1 + 1];
                    var pointPairList = new PointPairList();
                    double val = 0d;
                    // Schleife über alle Bereiche des Graphen - erstellen von labels und berechnen y-Werte
                    int i = 0;
                    foreach (var r in query)
                    {
                        labels[i] = r.Board;
                        val = r.KSKCount;
                        // Pointpairlist füllen
                        pointPairList.Add(val, i, i % 7);
                        i += 1;
                    }


                    zgc.GraphPane.YAxis.Scale.TextLabels = labels;
                    // Reversing the axis puts index 0, the alphabetically first board, at the top.
                    zgc.GraphPane.YAxis.Scale.IsReverse = true;
                    // Old bars and old value labels are removed so that repeated clicks do not
                    // stack graphs.
                    zgc.GraphPane.CurveList.Clear();
                    zgc.GraphPane.GraphObjList.Clear();

                    // Graph zeichnen
                    var myCurve = zgc.GraphPane.AddBar(Global_Resource.CtrTotalNumbers_MultiColoredBar, pointPairList, Color.Black);
                    // The six colours are spread over the Z range 0 to 6 set below, which matches
                    // the Z values from i % 7.
                    Color[] col = {Color.FromArgb(-32640), Color.FromArgb(-8323200), Color.FromArgb(-8355585), Color.FromArgb(-128), Color.FromArgb(-8323073), Color.FromArgb(-32513)};
                    myCurve.Bar.Fill = new Fill(col);
                    myCurve.Bar.Fill.Type = FillType.GradientByZ;
                    myCurve.Bar.Fill.RangeMin = 0d;
                    myCurve.Bar.Fill.RangeMax = 6d;

                    // Skaliert den Graph
                    zgc.GraphPane.Chart.Fill = new Fill(Color.White, Color.FromArgb(255, 255, 166), 45f);
                    // AxisChange recomputes the scale ranges for the new points; CreateBarLabels
                    // then adds a text object with each bar's value formatted "f0", without
                    // decimals, which is why GraphObjList is cleared above.
                    zgc.AxisChange();

                    BarItem.CreateBarLabels(zgc.GraphPane, true, "f0");
                    // Resets any zoom or pan so the new data is seen in full.
                    zgc.RestoreScale(zgc.GraphPane);
                    colorize();
                    lblNoData.Visible = false;
                }
                else
                {
                    // With no match, only the label and message appear; the grid and graph keep
                    // what the previous run put there.
                    lblNoData.Visible = true;
                    MessageBox.Show(caption: Global_Resource.Global_NoDataForFilterHead, text: Global_Resource.Global_NoDataForFilterText, buttons: MessageBoxButtons.OK, icon: MessageBoxIcon.Asterisk, defaultButton: MessageBoxDefaultButton.Button1);
                }
            }
            catch (Exception ex)
            {
                // Failures while loading, filtering or drawing end here; they are reported to the
                // user and written to the log with the full exception text.
                lblNoData.Visible = true;
                MessageBox.Show(string.Format(Global_Resource.Global_ErrorDuringReportGenerationText, Environment.NewLine, ex.Message), Global_Resource.Global_ErrorDuringReportGenerationHead, MessageBoxButtons.OK, MessageBoxIcon.Warning, defaultButton: MessageBoxDefaultButton.Button1);
                LogMessageWriter.WriteLogmessage("Error: " + ex.Message, "ctrl_totalnumbers", "btn_generatereport_Click", 0, ex.ToString());
            }
        }


        protected void ExportToCSVToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Export runs only when the grid holds rows.
            if (dgvBoards.RowCount > 0)
            {
                SaveFileDialog fileDialog = new SaveFileDialog();
                fileDialog.AddExtension = true;
                fileDialog.DefaultExt = "csv";
                fileDialog.Filter = "CSV files (*.csv)|*.csv";
                fileDialog.FileName = "TotalNumbersOfScannedOrders.csv";
                if (fileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    if (export_data(fileDialog.FileName))
                    {
                        MessageBox.Show(Global_Resource.Global_SuccessfullExportText, Global_Resource.Global_SuccessfullExportHead, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, defaultButton: MessageBoxDefaultButton.Button1);
                    }
                    else
                    {
                        MessageBox.Show(Global_Resource.Global_ErrorDuringExportText, Global_Resource.Global_ErrorDuringExportHead, MessageBoxButtons.OK, MessageBoxIcon.Hand, defaultButton: MessageBoxDefaultButton.Button1);
                    }
                }
                // The dialog is disposed whether or not the user confirmed it.
                fileDialog.Dispose();
            }
            else
            {
                MessageBox.Show(Global_Resource.Global_NoDataForExportText, Global_Resource.Global_NoDataForExportHead, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, defaultButton: MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Writes the grid's column names as a header line, then one line per row, joining the cell
        /// values with ";". It returns true only if every write succeeded. On failure it logs,
        /// shows its own message and returns false, after which the caller shows a second error
        /// message.
        /// </summary>
        private bool export_data(string path)
        {
            //Funktion zum Speichern der Datagridview in CSV Datei
            StreamWriter sw = null;
            try
            {
                // Erstelle CSV Datei
                sw = File.CreateText(path);
                // Each line is built by appending a value and ";" and then removing the last
                // character; a grid without columns would make Remove(-1) throw, and the catch
                // would turn that into false.
                string sb = string.Empty;

                //Header der Datagridview wird dem StringBuilder hinzugefügt.
                foreach (DataGridViewColumn dc in dgvBoards.Columns)
                {
                    // For a grid bound to the query's anonymous objects, the column names are the
                    // property names Board and KSKCount.
                    sb += dc.Name + ";";
                }

                //Letztes ";" wird abgeschnitten.
                sb = sb.Remove(sb.Length - 1);
                //StringBuilder wird in CSV Datei geschrieben.
                sw.WriteLine(sb);

                sb = string.Empty;
                // Schleife über alle Datagridview Zeilen
                foreach (DataGridViewRow dr in dgvBoards.Rows)
                {
                    //Schleife über alle Datagridview Spalten
                    foreach (DataGridViewCell dataGridVewcell in dr.Cells)
                    {
                        //StringBulider wird um den Wert der Zelle verlängert.
                        sb += dataGridVewcell.Value.ToString() + ";";
                    }
                    // abschneiden des letzten Zeichens der StringBulilder ";"
                    sb = sb.Remove(sb.Length - 1);
                    //StringBuilder in CSV Datei schreiben
                    sw.WriteLine(sb);
                    // The buffer is reset so each line holds only its own row.
                    sb = string.Empty;
                }

                return true;
            }
            catch (Exception ex)
            {
                LogMessageWriter.WriteLogmessage("ERROR: There occurs an error during the export: " + ex.Message, "ctr_totalnumbers", "export_data", 0, "current_user");
                MessageBox.Show(string.Format(Global_Resource.Global_ErrorCSVExportText, Environment.NewLine, ex.Message), Global_Resource.Global_ErrorCSVExportHead, MessageBoxButtons.OK, MessageBoxIcon.Hand, defaultButton: MessageBoxDefaultButton.Button1);
                return false;
            }
            finally
            {
                // The finally block also runs after return true, so the file is closed and flushed
                // before the caller reports success.
                if (!Information.IsNothing(sw))
                {
                    sw.Close();
                    sw.Dispose();
                    sw = null;
                }
            }
        }
    }
}
