/*
 * Holds a grid of clip view models keyed by row and column SortableString keys and keeps three
 * structures aligned: RowKeys and ColumnKeys sorted ascending, and Rows, one MatrixRowViewModel
 * per row key in that same order. Initialize builds all three from a flat clip sequence. InsertTop
 * and InsertBottom grow the grid by one row or column at an edge, using a key one step beyond the
 * current minimum or maximum, and DeleteTop and DeleteBottom shrink it at an edge by position.
 * Every mutating method except Clear ends with ActualizeButtons, which recomputes the eight Can
 * flags that say which edge actions are allowed. Insert methods return the created clips and
 * delete methods return the removed key, or null when the grid has no row or no column.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc.Extensions;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    public partial class MatrixLayoutViewModel : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// Row view models in the same top-to-bottom order as RowKeys; DeleteTop and DeleteBottom
        /// remove by position from both, so any code that edits one must keep the other in step.
        /// </summary>
        private ExtendedObservableCollection<MatrixRowViewModel> _Rows;
        public ExtendedObservableCollection<MatrixRowViewModel> Rows
        {
            get
            {
                return this._Rows;
            }
            set
            {
                if (value != this._Rows)
                {
                    this._Rows = value;
                    this.RaisePropertyChanged(nameof(this.Rows));
                }
            }
        }


        /// <summary>
        /// Distinct column keys, sorted ascending after every insert; the first entry matches the
        /// leftmost cell of each row and the last entry the rightmost.
        /// </summary>
        private ExtendedObservableCollection<SortableString> _ColumnKeys;
        public ExtendedObservableCollection<SortableString> ColumnKeys
        {
            get
            {
                return this._ColumnKeys;
            }
            set
            {
                if (value != this._ColumnKeys)
                {
                    this._ColumnKeys = value;
                    this.RaisePropertyChanged(nameof(this.ColumnKeys));
                }
            }
        }

        /// <summary>
        /// Distinct row keys, sorted ascending, so index 0 pairs with the first entry of Rows.
        /// </summary>
        private ExtendedObservableCollection<SortableString> _RowKeys;
        public ExtendedObservableCollection<SortableString> RowKeys
        {
            get
            {
                return this._RowKeys;
            }
            set
            {
                if (value != this._RowKeys)
                {
                    this._RowKeys = value;
                    this.RaisePropertyChanged(nameof(this.RowKeys));
                }
            }
        }


        /// <summary>
        /// In this class the eight Can flags are set only by ActualizeButtons and Clear, and each
        /// setter raises PropertyChanged only on an actual change, so a recompute that yields the
        /// same values notifies nothing.
        /// </summary>
        private bool _CanAddRowAbove;
        public bool CanAddRowAbove
        {
            get
            {
                return this._CanAddRowAbove;
            }
            set
            {
                if (value != this._CanAddRowAbove)
                {
                    this._CanAddRowAbove = value;
                    this.RaisePropertyChanged(nameof(this.CanAddRowAbove));
                }
            }
        }

        /// <summary>
        /// True only when no cell of the first row has area type Clip.
        /// </summary>
        private bool _CanDeleteFirstRow;
        public bool CanDeleteFirstRow
        {
            get
            {
                return this._CanDeleteFirstRow;
            }
            set
            {
                if (value != this._CanDeleteFirstRow)
                {
                    this._CanDeleteFirstRow = value;
                    this.RaisePropertyChanged(nameof(this.CanDeleteFirstRow));
                }
            }
        }

        private bool _CanAddRowBelow;
        public bool CanAddRowBelow
        {
            get
            {
                return this._CanAddRowBelow;
            }
            set
            {
                if (value != this._CanAddRowBelow)
                {
                    this._CanAddRowBelow = value;
                    this.RaisePropertyChanged(nameof(this.CanAddRowBelow));
                }
            }
        }

        private bool _CanDeleteLastRow;
        public bool CanDeleteLastRow
        {
            get
            {
                return this._CanDeleteLastRow;
            }
            set
            {
                if (value != this._CanDeleteLastRow)
                {
                    this._CanDeleteLastRow = value;
                    this.RaisePropertyChanged(nameof(this.CanDeleteLastRow));
                }
            }
        }


        private bool _CanAddColumnBefore;
        public bool CanAddColumnBefore
        {
            get
            {
                return this._CanAddColumnBefore;
            }
            set
            {
                if (value != this._CanAddColumnBefore)
                {
                    this._CanAddColumnBefore = value;
                    this.RaisePropertyChanged(nameof(this.CanAddColumnBefore));
                }
            }
        }

        /// <summary>
        /// True only when no row has a Clip cell in its first position.
        /// </summary>
        private bool _CanDeleteFirstColumn;
        public bool CanDeleteFirstColumn
        {
            get
            {
                return this._CanDeleteFirstColumn;
            }
            set
            {
                if (value != this._CanDeleteFirstColumn)
                {
                    this._CanDeleteFirstColumn = value;
                    this.RaisePropertyChanged(nameof(this.CanDeleteFirstColumn));
                }
            }
        }

        private bool _CanAddColumnAfter;
        public bool CanAddColumnAfter
        {
            get
            {
                return this._CanAddColumnAfter;
            }
            set
            {
                if (value != this._CanAddColumnAfter)
                {
                    this._CanAddColumnAfter = value;
                    this.RaisePropertyChanged(nameof(this.CanAddColumnAfter));
                }
            }
        }

        private bool _CanDeleteLastColumn;
        public bool CanDeleteLastColumn
        {
            get
            {
                return this._CanDeleteLastColumn;
            }
            set
            {
                if (value != this._CanDeleteLastColumn)
                {
                    this._CanDeleteLastColumn = value;
                    this.RaisePropertyChanged(nameof(this.CanDeleteLastColumn));
                }
            }
        }

        #endregion

        #region  Constructors

        /// <summary>
        /// Initialize calls Clear on Rows, RowKeys and ColumnKeys, so the chained parameterless
        /// constructor must leave them non-null.
        /// </summary>
        public MatrixLayoutViewModel(IEnumerable<MatrixClipViewModel> clips) : this()
        {
            this.Initialize(clips);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Rebuilds the grid from a flat sequence: distinct column and row keys are collected with
        /// GroupBy, sorted, and each row gets the clips that share its row key. The clips sequence
        /// is read several times (two GroupBy passes and one Where per row), so it should be a
        /// collection that can be re-read. Empty input leaves all three collections empty and all
        /// flags false.
        /// </summary>
        public void Initialize(IEnumerable<MatrixClipViewModel> clips)
        {
            // Columns (Top/Bottom)
            List<SortableString> columns = clips.GroupBy(clp => clp.Column).Select(grp => grp.First().Column).ToList();
            // Example: clips in columns B, A, B give ColumnKeys A, B.
            columns.Sort();

            this.ColumnKeys.Clear();
            this.ColumnKeys.AddRange(columns);

            // Rows (Left/Right)
            List<SortableString> rows = clips.GroupBy(clp => clp.Row).Select(grp => grp.First().Row).ToList();
            rows.Sort();

            this.RowKeys.Clear();
            this.RowKeys.AddRange(rows);


            // Rows are added in RowKeys order, which sets up the alignment the delete methods rely
            // on.
            this.Rows.Clear();

            foreach (var rowKey in this.RowKeys)
            {
                SortableString captureRowKey = rowKey;
                // ToList runs the filter at once, so the lambda sees this iteration's key.
                List<MatrixClipViewModel> rowPieces = clips.Where(clp => clp.Row.Equals(captureRowKey)).ToList();
                this.Rows.Add(new MatrixRowViewModel(captureRowKey, rowPieces, this.ColumnKeys));
            }

            // Enable/Disable Buttons
            this.ActualizeButtons();
        }


        /// <summary>
        /// Adds a row above the top row or a column left of the leftmost one. The new key is
        /// SortableString.Decrement of the current minimum and every new cell starts as area type
        /// Message. Returns one new clip per column for a row, one per row for a column, or null
        /// when there is no row key or no column key.
        /// </summary>
        public IEnumerable<MatrixClipViewModel> InsertTop(bool isRow)
        {
            if (!this.RowKeys.Any() || !this.ColumnKeys.Any())
            {
                return null;
            }
            
            if (isRow)
            {
                SortableString newRowKey = SortableString.Decrement(this.RowKeys.Min());
                List<MatrixClipViewModel> newMatrixClips = new List<MatrixClipViewModel>(this.ColumnKeys.Count);
                foreach (var columnKey in this.ColumnKeys)
                {
                    newMatrixClips.Add(new MatrixClipViewModel(columnKey, newRowKey, MatrixLayoutAreaTypes.Message));
                }

                // The sort puts the new key first as long as it is below the old minimum, keeping
                // RowKeys index 0 paired with the row inserted at index 0 below.
                this.RowKeys.Add(newRowKey);
                this.RowKeys.Sort();

                this.Rows.Insert(0, new MatrixRowViewModel(newRowKey, newMatrixClips, this.ColumnKeys));

                // Enable/Disable Buttons
                this.ActualizeButtons();

                return newMatrixClips;
            }
            else
            {
                SortableString newColumnKey = SortableString.Decrement(this.ColumnKeys.Min());
                List<MatrixClipViewModel> newMatrixClips = new List<MatrixClipViewModel>(this.RowKeys.Count);
                // Each existing row gets one new cell at position 0, so every row's cells stay in
                // ColumnKeys order.
                foreach (var matrixRow in this.Rows)
                {
                    MatrixClipViewModel newMatrixClip = new MatrixClipViewModel(newColumnKey, matrixRow.RowKey, MatrixLayoutAreaTypes.Message);
                    newMatrixClips.Add(newMatrixClip);
                    matrixRow.Columns.Insert(0, new MatrixColumnViewModel(newColumnKey, newMatrixClip));
                }

                this.ColumnKeys.Add(newColumnKey);
                this.ColumnKeys.Sort();

                // Enable/Disable Buttons
                this.ActualizeButtons();

                return newMatrixClips;
            }
        }

        /// <summary>
        /// Removes the top row or the leftmost column by position and returns its key, or null when
        /// there are no rows or no column keys. The Can flags are not checked here; honouring them
        /// is left to the caller.
        /// </summary>
        public SortableString DeleteTop(bool isRow)
        {
            if (isRow)
            {
                if (!this.Rows.Any() || !this.ColumnKeys.Any())
                {
                    return null;
                }

                MatrixRowViewModel row = this.Rows.First();
                SortableString rowKey = row.RowKey;

                this.Rows.Remove(row);
                // Index 0 of RowKeys holds the removed row's key only while RowKeys and Rows stay
                // aligned.
                this.RowKeys.RemoveAt(0);

                // Enable/Disable Buttons
                this.ActualizeButtons();

                return rowKey;
            }
            else
            {
                if (!this.Rows.Any() || !this.ColumnKeys.Any())
                {
                    return null;
                }

                SortableString columnKey = this.ColumnKeys.First();

                this.ColumnKeys.Remove(columnKey);
                foreach (var row in this.Rows)
                {
                    // Position 0 of each row is taken to be the cell of the removed key; a row
                    // with no cells would make RemoveAt throw.
                    row.Columns.RemoveAt(0);
                }

                // Enable/Disable Buttons
                this.ActualizeButtons();

                return columnKey;
            }
        }

        /// <summary>
        /// Mirror of InsertTop at the far edge: the new key is SortableString.Increment of the
        /// current maximum, a new row is appended, and new column cells go at the end of each row.
        /// </summary>
        public IEnumerable<MatrixClipViewModel> InsertBottom(bool isRow)
        {
            if (!this.RowKeys.Any() || !this.ColumnKeys.Any())
            {
                return null;
            }
            
            if (isRow)
            {
                SortableString newRowKey = SortableString.Increment(this.RowKeys.Max());
                List<MatrixClipViewModel> newMatrixClips = new List<MatrixClipViewModel>(this.ColumnKeys.Count);
                foreach (var columnKey in this.ColumnKeys)
                {
                    newMatrixClips.Add(new MatrixClipViewModel(columnKey, newRowKey, MatrixLayoutAreaTypes.Message));
                }
                
                this.RowKeys.Add(newRowKey);
                this.RowKeys.Sort();

                this.Rows.Add(new MatrixRowViewModel(newRowKey, newMatrixClips, this.ColumnKeys));

                // Enable/Disable Buttons
                this.ActualizeButtons();

                return newMatrixClips;
            }
            else
            {
                SortableString newColumnKey = SortableString.Increment(this.ColumnKeys.Max());
                List<MatrixClipViewModel> newMatrixClips = new List<MatrixClipViewModel>(this.RowKeys.Count);
                foreach (var matrixRow in this.Rows)
                {
                    MatrixClipViewModel newMatrixClip = new MatrixClipViewModel(newColumnKey, matrixRow.RowKey, MatrixLayoutAreaTypes.Message);
                    newMatrixClips.Add(newMatrixClip);
                    matrixRow.Columns.Add(new MatrixColumnViewModel(newColumnKey, newMatrixClip));
                }

                this.ColumnKeys.Add(newColumnKey);
                this.ColumnKeys.Sort();

                // Enable/Disable Buttons
                this.ActualizeButtons();

                return newMatrixClips;
            }
        }

        /// <summary>
        /// Mirror of DeleteTop at the bottom or right edge; here the empty check for rows tests
        /// RowKeys rather than Rows.
        /// </summary>
        public SortableString DeleteBottom(bool isRow)
        {
            if (isRow)
            {
                if (!this.RowKeys.Any() || !this.ColumnKeys.Any())
                {
                    return null;
                }

                MatrixRowViewModel row = this.Rows.Last();
                SortableString rowKey = row.RowKey;

                this.Rows.Remove(row);
                // After sorting, the last key is the maximum, which pairs with the row taken from
                // Rows.Last above.
                this.RowKeys.Remove(this.RowKeys.Last());

                // Enable/Disable Buttons
                this.ActualizeButtons();

                return rowKey;
            }
            else
            {
                if (!this.RowKeys.Any() || !this.ColumnKeys.Any())
                {
                    return null;
                }

                SortableString columnKey = this.ColumnKeys.Last();

                this.ColumnKeys.Remove(columnKey);
                foreach (var row in this.Rows)
                {
                    // Count - 1 addresses the rightmost cell; for example, a row with 3 cells
                    // loses the one at index 2.
                    row.Columns.RemoveAt(row.Columns.Count - 1);
                }

                // Enable/Disable Buttons
                this.ActualizeButtons();

                return columnKey;
            }
        }


        /// <summary>
        /// Recomputes which add and delete actions are allowed. Min, Max, First and Last cannot
        /// give an edge key on empty sequences, so every action is disabled while no row or no
        /// column key exists; Clear sets the flags directly instead.
        /// </summary>
        private void ActualizeButtons()
        {
            if (!this.RowKeys.Any() || !this.ColumnKeys.Any())
            {
                this.CanAddRowAbove = false;
                this.CanAddRowBelow = false;
                this.CanDeleteFirstRow = false;
                this.CanDeleteLastRow = false;
                this.CanAddColumnBefore = false;
                this.CanAddColumnAfter = false;
                this.CanDeleteFirstColumn = false;
                this.CanDeleteLastColumn = false;
                return;
            }

            // Add Row
            SortableString minRowKey = this.RowKeys.Min();
            SortableString maxRowKey = this.RowKeys.Max();

            // Adding above needs the smallest row key to be strictly above SortableString.MinValue
            // so Decrement has room; adding below needs the largest row key strictly below
            // SortableString.MaxValue.
            if (Int32.TryParse(minRowKey.Value, out int rowKey))
            {
                this.CanAddRowAbove = minRowKey > SortableString.MinValue;
                this.CanAddRowBelow = maxRowKey < SortableString.MaxValue;
            }
            else
            {
                this.CanAddRowAbove = minRowKey > SortableString.MinValue;
                this.CanAddRowBelow = maxRowKey < SortableString.MaxValue;
            }

            // A row can be deleted only when none of its cells has area type Clip; Message cells,
            // like those the insert methods create, do not block it. First and Last assume Rows is
            // non-empty whenever RowKeys is.
            this.CanDeleteFirstRow = !this.Rows.First().Columns.Any(col => col.Clip.AreaType == MatrixLayoutAreaTypes.Clip);
            this.CanDeleteLastRow = !this.Rows.Last().Columns.Any(col => col.Clip.AreaType == MatrixLayoutAreaTypes.Clip);


            // Add Column
            SortableString minColumnKey = this.ColumnKeys.Min();

            // Adding a column before needs the smallest column key strictly above
            // SortableString.MinValue.
            if (Int32.TryParse(minColumnKey.Value, out int columnKey))
            {
                this.CanAddColumnBefore = minColumnKey > SortableString.MinValue;
            }
            else
            {
                this.CanAddColumnBefore = minColumnKey > SortableString.MinValue;
            }

            SortableString maxColumnKey = this.ColumnKeys.Max();

            // Adding a column after needs the largest column key strictly below
            // SortableString.MaxValue.
            if (Int32.TryParse(maxColumnKey.Value, out columnKey))
            {
                this.CanAddColumnAfter = maxColumnKey < SortableString.MaxValue;
            }
            else
            {
                this.CanAddColumnAfter = maxColumnKey < SortableString.MaxValue;
            }

            // An edge column can be deleted only if no row has a Clip cell at that edge; with a
            // single column both flags test the same cells.
            this.CanDeleteFirstColumn = !this.Rows.Any(row => row.Columns.First().Clip.AreaType == MatrixLayoutAreaTypes.Clip);
            this.CanDeleteLastColumn = !this.Rows.Any(row => row.Columns.Last().Clip.AreaType == MatrixLayoutAreaTypes.Clip);
        }

        /// <summary>
        /// Empties the grid and disables every action. The flags are set directly.
        /// </summary>
        public void Clear()
        {
            this.Rows.Clear();
            this.RowKeys.Clear();
            this.ColumnKeys.Clear();


            this.CanAddRowAbove = false;
            this.CanAddRowBelow = false;
            this.CanDeleteFirstRow = false;
            this.CanDeleteLastRow = false;

            this.CanAddColumnBefore = false;
            this.CanAddColumnAfter = false;
            this.CanDeleteFirstColumn = false;
            this.CanDeleteLastColumn = false;
        }

        #endregion
    }
}
