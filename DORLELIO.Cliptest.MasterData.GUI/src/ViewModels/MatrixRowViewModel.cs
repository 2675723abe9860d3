using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    public partial class MatrixRowViewModel : ViewModelBase
    {
        private ExtendedObservableCollection<MatrixColumnViewModel> _columns;
        /// <summary>
        /// Alle Spalten dieser Zeile
        /// </summary>
        public ExtendedObservableCollection<MatrixColumnViewModel> Columns
        {
            get { return _columns; }
            set
            {
                // Reference comparison: assigning the same instance raises no change notification.
                if (value != _columns)
                {
                    _columns = value;
                    RaisePropertyChanged(nameof(Columns));
                }
            }
        }

        private ExtendedObservableCollection<SortableString> _columnKeys;
        /// <summary>
        /// Alle Spaltenüberschriften in der gleichen Anzahl wie die Liste der Columns
        /// </summary>
        public ExtendedObservableCollection<SortableString> ColumnKeys
        {
            get { return _columnKeys; }
            set
            {
                if (value != _columnKeys)
                {
                    _columnKeys = value;
                    RaisePropertyChanged(nameof(ColumnKeys));
                }
            }
        }

        private SortableString _rowKey;
        /// <summary>
        /// Der Schlüssel dieser Zeile
        /// </summary>
        public SortableString RowKey
        {
            get { return _rowKey; }
            set
            {
                if (value != _rowKey)
                {
                    _rowKey = value;
                    RaisePropertyChanged(nameof(RowKey));
                }
            }
        }

        /// <summary>
        /// Konstruktor zur Erstellung einer Tabellenzeile für die Gesamtmatrix
        /// </summary>
        /// <param name="rowKey">RowKey</param>
        /// <param name="clips">Alle Clips, die ineiner Zeile stehen sollen</param>
        /// <param name="columnKeys">Alle Spaltenüberschriften dieser Zeile</param>
        public MatrixRowViewModel(SortableString rowKey, List<MatrixClipViewModel> clips, ExtendedObservableCollection<SortableString> columnKeys) : this()
        {
            // A null key becomes an empty key, so RowKey is never null after construction.
            RowKey = rowKey ?? string.Empty;
            ColumnKeys = columnKeys;
            // Builds exactly one cell per heading in heading order, so Columns and ColumnKeys stay
            // the same length; a null columnKeys throws here, and an empty one leaves the row
            // without cells.
            foreach (var columnKey in ColumnKeys)
            {
                // Only the first clip whose Column equals the heading is used; later clips with
                // the same column are ignored, and a heading with no match gets a cell with a null
                // clip.
                var clp = clips.FirstOrDefault(clp => clp.Column.Equals(columnKey));
                // Columns is not created in this constructor, so it must already exist after
                // this(), or Add throws.
                Columns.Add(new MatrixColumnViewModel(columnKey, clp));
            }
        }
    }
}
