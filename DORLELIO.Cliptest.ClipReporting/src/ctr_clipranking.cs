/*
 * Builds a clip ranking report and exports it. Clicking the report button fills the shared global
 * ClipLog table for the chosen date range, filters it by board and workplace text, and groups it
 * per switch key, board, LED and X/Y position. It then ranks the groups by total or average
 * trigger count, binds them to the grid and tints each row by its rank. The CSV export reads back
 * whatever the grid holds, so it only has rows to write after a report has been generated.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace DORLELIO.Cliptest.ClipReporting
{
    public partial class ctr_clipranking : System.Windows.Forms.UserControl
    {

        public ctr_clipranking()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Maps value within [min, max] to a colour whose green channel falls from 255 at min to
        /// 128 at max, with red fixed at 255 and blue at 158. Example: min 0, max 10, value 5 gives
        /// round(12.8 * 5) = 64, so the colour is (255, 191, 158).
        /// </summary>
        private Color getColorForEntry(double min, double max, double value)
        {
            int diff = 0;
            // Equal bounds leave diff at 0, which gives every row the lightest shade. Without this
            // check, the division by zero would give NaN, and converting NaN to an int throws.
            if (min != max)
            {
                diff = Convert.ToInt32(Math.Round(128 / (max - min) * (value - min)));
            }

            // A value equal to max yields exactly 128, so this cap keeps the green channel at 128
            // or above.
            if (diff > 127)
            {
                diff = 127;
            }

            return Color.FromArgb(255, 255 - diff, 158);
        }

        protected void btn_generatereport_Click(object sender, EventArgs e)
        { 
            try
            {
                //Retrieve all logentries in selected date-frame
                GlobalDataSetTableAdapters.ClipLogTableAdapter log = new GlobalDataSetTableAdapters.ClipLogTableAdapter();
                log.Connection = new System.Data.SqlClient.SqlConnection(Frm_Main.Config.ProductionServerDBConnectionString);
                // Loads the shared ClipLog table for the picked range, and the LINQ query below
                // reads only that table.
                log.FillByDateRange(Frm_Main._GlobalDataSet.ClipLog, dtp_begin.Value, dtp_end.Value);
                string at = txt_workplace.Text;
                // An empty box becomes "*", which Like matches against any text. Otherwise the
                // text is wrapped in wildcards so it can match anywhere. For example, "A1" becomes
                // "*A1*" and matches "XA12". The comparison is binary, so it is case-sensitive,
                // and characters such as ?, # or [ typed in the box act as Like pattern
                // characters.
                if (Operators.CompareString(at, string.Empty, false) == 0)
                {
                    at = "*";
                }
                else
                {
                    at = "*" + at + "*";
                }

                string ar = txt_board.Text;
                if (Operators.CompareString(ar, string.Empty, false) == 0)
                {
                    ar = "*";
                }
                else
                {
                    ar = "*" + ar + "*";
                }

                // The non-short-circuit & evaluates both Like tests for every row. TestCount
                // counts only rows with a non-empty ID. The average converts TestCount to double
                // to avoid integer division and rounds to two places, so a sum of 7 over 2 tests
                // gives 3.5.
                var list = from row in Frm_Main._GlobalDataSet.ClipLog
                           where (LikeOperator.LikeString(row.Board, ar, CompareMethod.Binary) 
                                  & LikeOperator.LikeString(row.Workplace, at, CompareMethod.Binary))
                           group row by new { row.SwitchKey_Number, row.Board, row.LED, row.X_Axis, row.Y_Axis }
                           into keygroup
                           select new
                           {
                               keygroup.Key.SwitchKey_Number,
                               keygroup.Key.Board,
                               keygroup.Key.LED,
                               keygroup.Key.X_Axis,
                               keygroup.Key.Y_Axis,
                               SumOfTriggerCount = keygroup.Sum(p => p.TriggerCount),
                               TestCount = keygroup.Count(p => p.ID != Guid.Empty)
                           } into tgrp
                           select new
                           {
                               tgrp.SwitchKey_Number,
                               tgrp.Board,
                               tgrp.LED,
                               tgrp.X_Axis,
                               tgrp.Y_Axis,
                               tgrp.SumOfTriggerCount,
                               tgrp.TestCount,
                               AvgTriggerCountPerTest = Math.Round(tgrp.SumOfTriggerCount / Convert.ToDouble(tgrp.TestCount),2)
                           } ;

                // The query is deferred, so Count, ToList, First and Last below each run it again
                // over the ClipLog table, and each run applies this ordering.
                if (cbx_avarage.Checked)
                {
                    list = list.OrderByDescending(p => p.AvgTriggerCountPerTest);
                }
                else
                {
                    list = list.OrderByDescending(p => p.SumOfTriggerCount);
                }

                if (list.Count() > 0)
                {
                    dgv.DataSource = list.ToList();
                    if (cbx_avarage.Checked)
                    {
                        // Because the list is sorted descending, First holds the highest value and
                        // Last the lowest. Each row is shaded relative to this range, so the top
                        // row gets green 128 and the bottom row gets 255.
                        double HighestValue = list.First().AvgTriggerCountPerTest;
                        double LowestValue = list.Last().AvgTriggerCountPerTest;
                        foreach (DataGridViewRow row in dgv.Rows)
                        {
                            row.DefaultCellStyle.BackColor = getColorForEntry(LowestValue,HighestValue, Conversions.ToDouble(row.Cells["AvgTriggerCountPerTest"].Value));
                        }

                    }
                    else
                    {
                        int HighestValue = list.First().SumOfTriggerCount;
                        int LowestValue = list.Last().SumOfTriggerCount;
                        foreach (DataGridViewRow row in dgv.Rows)
                        {
                            row.DefaultCellStyle.BackColor = getColorForEntry(LowestValue,HighestValue, Conversions.ToDouble(row.Cells["SumOfTriggerCount"].Value));
                        }
                    }

                    lblNoData.Visible = false;
                }
                else
                {
                    // The grid's DataSource is left unchanged here, so rows from an earlier report
                    // stay visible and can still be exported.
                    lblNoData.Visible = true;
                    MessageBox.Show(DORLELIO.Cliptest.ClipReporting.My.Resources.Global_Resource.Global_NoDataForFilterText, DORLELIO.Cliptest.ClipReporting.My.Resources.Global_Resource.Global_NoDataForFilterHead, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                }
            }
            catch (Exception ex)
            {
                lblNoData.Visible = true;
                MessageBox.Show(string.Format(DORLELIO.Cliptest.ClipReporting.My.Resources.Global_Resource.Global_ErrorDuringReportGenerationText, Environment.NewLine, ex.Message), DORLELIO.Cliptest.ClipReporting.My.Resources.Global_Resource.Global_ErrorDuringReportGenerationHead, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                // Any failure while loading, querying or binding ends here: the user sees a
                // formatted error message and the full exception is logged.
                LogMessageWriter.WriteLogmessage("Error: " + ex.Message, "ctrl_totalnumbers", "btn_generatereport_Click", 0, ex.ToString());
            }
        }

        protected void ExportToCSVToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Export is offered only while the grid has rows. Otherwise only an information box
            // appears.
            if (dgv.RowCount > 0)
            {
                SaveFileDialog sfd = new SaveFileDialog();

                sfd.AddExtension = true;
                sfd.DefaultExt = "csv";
                sfd.Filter = "CSV files (*.csv)|*.csv";
                sfd.FileName = "RankingOfClips.csv";

                DialogResult dr = sfd.ShowDialog(this);

                if (dr == DialogResult.OK)
                {
                    // When export_data fails, it has already shown its own error box, so this
                    // second box follows it.
                    if (export_data(sfd.FileName) == true)
                    {
                        MessageBox.Show(DORLELIO.Cliptest.ClipReporting.My.Resources.Global_Resource.Global_SuccessfullExportText, DORLELIO.Cliptest.ClipReporting.My.Resources.Global_Resource.Global_SuccessfullExportHead, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                    }
                    else
                    {
                        MessageBox.Show(DORLELIO.Cliptest.ClipReporting.My.Resources.Global_Resource.Global_ErrorDuringReportGenerationText, DORLELIO.Cliptest.ClipReporting.My.Resources.Global_Resource.Global_ErrorDuringExportHead, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                    }
                }

                // The dialog is disposed whether or not the user confirmed a file name.
                sfd.Dispose();
            }
            else
            {
                MessageBox.Show(DORLELIO.Cliptest.ClipReporting.My.Resources.Global_Resource.Global_NoDataForExportText, DORLELIO.Cliptest.ClipReporting.My.Resources.Global_Resource.Global_NoDataForExportHead, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Writes the grid as semicolon-separated text: a header line of column names, then one
        /// line per row of cell values. It returns true on success. On any exception it logs the
        /// error, shows a message and returns false.
        /// </summary>
        private bool export_data(string path)
        {
            try
            {
                // CreateText overwrites an existing file, and the using block closes it before
                // true is returned.
                using (System.IO.StreamWriter sw = System.IO.File.CreateText(path))
                {
                    string HeaderLine = string.Empty;
                    foreach (DataGridViewColumn dgvc in dgv.Columns)
                        HeaderLine += dgvc.Name + ';';
                    // Removes the trailing separator added after the last column name.
                    HeaderLine = HeaderLine.Remove(HeaderLine.Length - 1);
                    sw.WriteLine(HeaderLine);

                    string line = string.Empty;
                    foreach (DataGridViewRow dgvr in dgv.Rows)
                    {
                        foreach (DataGridViewCell dgvc in dgvr.Cells)
                            line += dgvc.Value.ToString() + ';';
                        line = line.Remove(line.Length - 1);
                        sw.WriteLine(line);

                        // Resets the buffer so that each output line holds only one row's cells.
                        line = string.Empty;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                LogMessageWriter.WriteLogmessage("ERROR: There occurs an error during the export: " + ex.Message, "ctr_totalnumbers", "export_data", 0, "current_user");

                MessageBox.Show(string.Format(DORLELIO.Cliptest.ClipReporting.My.Resources.Global_Resource.Global_ErrorCSVExportText, Environment.NewLine, ex.Message), DORLELIO.Cliptest.ClipReporting.My.Resources.Global_Resource.Global_ErrorCSVExportHead, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                return false;
            }
        }

    }
}
