/*
 * Holds one matrix cell's column key, row key and area type as bindable state. Each setter stores
 * the value and raises a change notification only when the new value differs from the stored one,
 * so assigning the current value again leaves bindings untouched.
 */
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    public class MatrixClipViewModel : ViewModelBase
    {
        public MatrixClipViewModel()
        {
        }

        /// <summary>
        /// Assigns through the properties rather than the fields, so each value that differs from
        /// the default raises a notification while the object is built.
        /// </summary>
        public MatrixClipViewModel(SortableString column, SortableString row, MatrixLayoutAreaTypes areaType)
        {
            Column = column;
            Row = row;
            AreaType = areaType;
        }

        private MatrixLayoutAreaTypes _AreaType;
        public MatrixLayoutAreaTypes AreaType
        {
            get
            {
                return _AreaType;
            }
            set
            {
                // Raising the notification after the field is written lets listeners read the new
                // value in their handlers.
                if (value != _AreaType)
                {
                    _AreaType = value;
                    RaisePropertyChanged(nameof(AreaType));
                }
            }
        }

        private SortableString _Row;
        public SortableString Row
        {
            get
            {
                return _Row;
            }
            set
            {
                if (value != _Row)
                {
                    _Row = value;
                    RaisePropertyChanged(nameof(Row));
                }
            }
        }

        private SortableString _Column;
        public SortableString Column
        {
            get
            {
                return _Column;
            }
            set
            {
                if (value != _Column)
                {
                    _Column = value;
                    RaisePropertyChanged(nameof(Column));
                }
            }
        }
    }
}
