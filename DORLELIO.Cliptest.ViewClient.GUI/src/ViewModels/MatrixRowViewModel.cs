/*
 * Holds the cells of one matrix row: its column view models, the column keys and the key of the
 * row itself. Each property setter raises a change notification only when the new value differs
 * from the current one. Update sorts incoming clip status view models into columns by their X
 * value and hands each group to the matching column. UpdateStyle passes the test type on to every
 * column.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class MatrixRowViewModel :ViewModelBase
    {
        #region Properties

        #region Columns
        /// <summary>
        /// Backing field for <see cref="Columns"/>.
        /// </summary>
        private ExtendedObservableCollection<MatrixColumnViewModel> columns;

        /// <summary>
        /// Both Update and UpdateStyle iterate this collection, so it must be assigned before
        /// either method is called.
        /// </summary>
        public ExtendedObservableCollection<MatrixColumnViewModel> Columns
        {
            get => this.columns;

            set
            {
                // Assigning the value that is already held returns early, so listeners get no
                // redundant notification.
                if (value == this.columns)
                {
                    return;
                }
                this.columns = value;
                this.RaisePropertyChanged(nameof(Columns));
            }
        }
        #endregion Columns

        #region ColumnKeys

        /// <summary>
        /// Backing field for <see cref="ColumnKeys"/>.
        /// </summary>
        private ExtendedObservableCollection<SortableString> columnKeys;

        public ExtendedObservableCollection<SortableString> ColumnKeys
        {
            get => this.columnKeys;

            set
            {
                if (value == this.columnKeys)
                {
                    return;
                }
                this.columnKeys = value;
                this.RaisePropertyChanged(nameof(ColumnKeys));
            }
        }
        #endregion ColumnKeys

        #region RowKey

        /// <summary>
        /// Backing field for <see cref="RowKey"/>.
        /// </summary>
        private SortableString rowKey;

        public SortableString RowKey
        {
            get => this.rowKey;

            set
            {
                if (value == this.rowKey)
                {
                    return;
                }
                this.rowKey = value;
                this.RaisePropertyChanged(nameof(RowKey));
            }
        }
        #endregion RowKey

        #endregion Properties

        /// <summary>
        /// Updates the current style for all columns
        /// </summary>
        public void UpdateStyle(TestType testType)
        {
            // Each column restyles itself; the row only forwards the test type.
            foreach (var col in this.Columns)
            {
                col.UpdateStyle(testType);
            }
        }

        public void Update(IEnumerable<ClipStatusViewModel> rowClips, TestType testType)
        {

            // Collection notifications are suspended for the whole loop and then released by the
            // NotifyChanges call below.
            this.Columns.SuspendCollectionChangeNotification();

            // Clips with X values a, a and b give two groups: a with two clips and b with one.
            var testColumns = rowClips.GroupBy(c => c.X);
            foreach (var columnClips in testColumns)
            {
                // A group whose key matches no ColumnKey finds null and is skipped, so Update
                // never adds columns.
                var col = this.Columns.FirstOrDefault(col => col.ColumnKey.Equals(columnClips.Key));
                col?.Update(columnClips, testType);
            }

            this.Columns.NotifyChanges();
        }
    }
}
