using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    /// <summary>The empty matrix the other constructors start from (written for the build).</summary>
    public partial class MatrixLayoutViewModel
    {
        public MatrixLayoutViewModel()
        {
            Rows = new ExtendedObservableCollection<MatrixRowViewModel>();
            ColumnKeys = new ExtendedObservableCollection<SortableString>();
            RowKeys = new ExtendedObservableCollection<SortableString>();
        }
    }

    public partial class MatrixRowViewModel
    {
        public MatrixRowViewModel()
        {
            Columns = new ExtendedObservableCollection<MatrixColumnViewModel>();
        }
    }

    public static class MatrixKeysExtensions
    {
        /// <summary>Puts the keys in order in place (one reset notification).</summary>
        public static void Sort(this ExtendedObservableCollection<SortableString> keys)
        {
            var sorted = keys.OrderBy(key => key).ToList();
            keys.Clear();
            keys.AddRange(sorted);
        }
    }
}
