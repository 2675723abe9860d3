/*
 * A WPF user control for editing text that can contain bookmark placeholders. It keeps a sorted
 * list of the bookmarks the user may choose. A set of dependency-property flags decides which
 * bookmark categories go into that list, and an exclusion list removes entries from it. Changing
 * any flag or replacing the exclusion list rebuilds the list through UpdatePrintingBookmarks.
 * AddBookmarkCommand writes the selected bookmark, wrapped in square brackets, into Text at the
 * caret of the inner WatermarkTextBox.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.Misc;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DORLELIO.Cliptest.Base.GUI.Controls
{
    /// <summary>
    /// Interaction logic for PrintingBookmarkTextBox.xaml
    /// </summary>
    public partial class PrintingBookmarkTextBox : UserControl, INotifyPropertyChanged
    {
        #region Private Fields

        /// <summary>
        /// Backing field for PrintingBookmarks. It is a plain CLR property that notifies through
        /// INotifyPropertyChanged, not a dependency property.
        /// </summary>
        private ExtendedObservableCollection<PrintingBookmarks>? _printingBookmarks;

        #endregion Private Fields


        #region Public Methods

        public PrintingBookmarkTextBox()
        {
            // The can-execute handler always returns true, so the command is never disabled.
            AddBookmarkCommand = new RelayCommand(AddBookmarkCommand_ExecuteHandler, AddBookmarkCommand_CanExecuteHandler);
            // Must be created before UpdatePrintingBookmarks runs, because that method calls Clear
            // on this collection without a null check, and so does every change callback that
            // reaches it.
            PrintingBookmarks = new ExtendedObservableCollection<PrintingBookmarks>();
            SelectedPrintingBookmark = default!;

            InitializeComponent();

            // Change callbacks fire only when a value changes, so the defaults never trigger one.
            // This explicit call fills the list for the default state: every category flag is true
            // and ViewClientBookmarksOnly is false, so every category except the view-client one
            // is included.
            UpdatePrintingBookmarks();
        }

        /// <summary>
        /// Clears the collection and refills it in place rather than assigning a new one, so
        /// bindings to the same instance see the update. For example, with ViewClientBookmarksOnly
        /// false and only EnableClipBookmarks and EnableTestBookmarks true, the result is the clip
        /// and test bookmarks combined, minus ExcludedBookmarks, sorted by text.
        /// </summary>
        public void UpdatePrintingBookmarks()
        {
            PrintingBookmarks.Clear();
            var allowedPrintingBookmarks = new List<PrintingBookmarks>();

            // ViewClientBookmarksOnly takes precedence: when it is true, all Enable… flags are
            // ignored and only the view-client bookmarks are gathered.
            if (ViewClientBookmarksOnly)
            {
                allowedPrintingBookmarks.AddRange(PrintingBookmarksMethods.GetViewClientBookmarks());
            }
            else
            {
                if (EnableGeneralBookmarks)
                    allowedPrintingBookmarks.AddRange(PrintingBookmarksMethods.GetGeneralBookmarks());

                if (EnableClipBookmarks)
                    allowedPrintingBookmarks.AddRange(PrintingBookmarksMethods.GetClipBookmarks());

                if (EnableTestBookmarks)
                    allowedPrintingBookmarks.AddRange(PrintingBookmarksMethods.GetTestBookmarks());

                if (EnableCriticalEventBookmarks)
                    allowedPrintingBookmarks.AddRange(PrintingBookmarksMethods.GetCriticalEventBookmarks());

                if (EnableClientScanContainerBookmarks)
                    allowedPrintingBookmarks.AddRange(PrintingBookmarksMethods.GetClientScanContainerBookmarks());

                if (EnableScannerMessageBookmarks)
                    allowedPrintingBookmarks.AddRange(PrintingBookmarksMethods.GetScannerMessageBookmarks());
            }

            // A null ExcludedBookmarks counts as an empty exclusion list. Except also removes
            // duplicates, so a bookmark returned by more than one category appears once. Entries
            // are ordered by their ToString text.
            PrintingBookmarks.AddRange(allowedPrintingBookmarks.Except(ExcludedBookmarks ?? new List<PrintingBookmarks>()).OrderBy(pb => pb.ToString()));
        }

        #endregion Public Methods


        #region Public Properties

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(PrintingBookmarkTextBox));

        /// <summary>
        /// May be null. The add command then inserts empty brackets, "[]".
        /// </summary>
        public PrintingBookmarks? SelectedPrintingBookmark
        {
            get { return (PrintingBookmarks?)GetValue(SelectedPrintingBookmarkProperty); }
            set { SetValue(SelectedPrintingBookmarkProperty, value); }
        }
        public static readonly DependencyProperty SelectedPrintingBookmarkProperty =
            DependencyProperty.Register("SelectedPrintingBookmark", typeof(PrintingBookmarks?), typeof(PrintingBookmarkTextBox));

        public string EmptyText
        {
            get { return (string)GetValue(EmptyTextProperty); }
            set { SetValue(EmptyTextProperty, value); }
        }
        public static readonly DependencyProperty EmptyTextProperty =
            DependencyProperty.Register("EmptyText", typeof(string), typeof(PrintingBookmarkTextBox));

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(string), typeof(PrintingBookmarkTextBox));

        public bool EnableClipBookmarks
        {
            get { return (bool)GetValue(EnableClipBookmarksProperty); }
            set { SetValue(EnableClipBookmarksProperty, value); }
        }
        /// <summary>
        /// Each Enable… flag defaults to true and registers a callback that rebuilds the bookmark
        /// list whenever its value changes.
        /// </summary>
        public static readonly DependencyProperty EnableClipBookmarksProperty =
            DependencyProperty.Register("EnableClipBookmarks", typeof(bool), typeof(PrintingBookmarkTextBox), new PropertyMetadata(true, OnEnableClipBookmarksPropertyChanged));

        /// <summary>
        /// Static callback shared by the property system. The type check ensures the rebuild runs
        /// only on a PrintingBookmarkTextBox instance.
        /// </summary>
        private static void OnEnableClipBookmarksPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if (source is PrintingBookmarkTextBox printingBookmarkTextBox)
                printingBookmarkTextBox.UpdatePrintingBookmarks();
        }

        public bool EnableScannerMessageBookmarks
        {
            get { return (bool)GetValue(EnableScannerMessageBookmarksProperty); }
            set { SetValue(EnableScannerMessageBookmarksProperty, value); }
        }
        public static readonly DependencyProperty EnableScannerMessageBookmarksProperty =
            DependencyProperty.Register("EnableScannerMessageBookmarks", typeof(bool), typeof(PrintingBookmarkTextBox), new PropertyMetadata(true, OnEnableScannerMessageBookmarksPropertyChanged));

        private static void OnEnableScannerMessageBookmarksPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if (source is PrintingBookmarkTextBox printingBookmarkTextBox)
                printingBookmarkTextBox.UpdatePrintingBookmarks();
        }

        public bool EnableTestBookmarks
        {
            get { return (bool)GetValue(EnableTestBookmarksProperty); }
            set { SetValue(EnableTestBookmarksProperty, value); }
        }
        public static readonly DependencyProperty EnableTestBookmarksProperty =
            DependencyProperty.Register("EnableTestBookmarks", typeof(bool), typeof(PrintingBookmarkTextBox), new PropertyMetadata(true, OnEnableTestBookmarksPropertyChanged));

        private static void OnEnableTestBookmarksPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if (source is PrintingBookmarkTextBox printingBookmarkTextBox)
                printingBookmarkTextBox.UpdatePrintingBookmarks();
        }

        public bool EnableCriticalEventBookmarks
        {
            get { return (bool)GetValue(EnableCriticalEventBookmarksProperty); }
            set { SetValue(EnableCriticalEventBookmarksProperty, value); }
        }
        public static readonly DependencyProperty EnableCriticalEventBookmarksProperty =
            DependencyProperty.Register("EnableCriticalEventBookmarks", typeof(bool), typeof(PrintingBookmarkTextBox), new PropertyMetadata(true, OnEnableCriticalEventBookmarksPropertyChanged));

        private static void OnEnableCriticalEventBookmarksPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if (source is PrintingBookmarkTextBox printingBookmarkTextBox)
                printingBookmarkTextBox.UpdatePrintingBookmarks();
        }

        public bool EnableClientScanContainerBookmarks
        {
            get { return (bool)GetValue(EnableClientScanContainerBookmarksProperty); }
            set { SetValue(EnableClientScanContainerBookmarksProperty, value); }
        }
        public static readonly DependencyProperty EnableClientScanContainerBookmarksProperty =
            DependencyProperty.Register("EnableClientScanContainerBookmarks", typeof(bool), typeof(PrintingBookmarkTextBox), new PropertyMetadata(true, OnEnableClientScanContainerBookmarksPropertyChanged));

        private static void OnEnableClientScanContainerBookmarksPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if (source is PrintingBookmarkTextBox printingBookmarkTextBox)
                printingBookmarkTextBox.UpdatePrintingBookmarks();
        }

        public bool EnableGeneralBookmarks
        {
            get { return (bool)GetValue(EnableGeneralBookmarksProperty); }
            set { SetValue(EnableGeneralBookmarksProperty, value); }
        }
        public static readonly DependencyProperty EnableGeneralBookmarksProperty =
            DependencyProperty.Register("EnableGeneralBookmarks", typeof(bool), typeof(PrintingBookmarkTextBox), new PropertyMetadata(true, OnEnableGeneralBookmarksPropertyChanged));

        private static void OnEnableGeneralBookmarksPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if (source is PrintingBookmarkTextBox printingBookmarkTextBox)
                printingBookmarkTextBox.UpdatePrintingBookmarks();
        }

        public bool ViewClientBookmarksOnly
        {
            get { return (bool)GetValue(ViewClientBookmarksOnlyProperty); }
            set { SetValue(ViewClientBookmarksOnlyProperty, value); }
        }
        /// <summary>
        /// Unlike the category flags, this one defaults to false, so the individual category flags
        /// apply unless it is set.
        /// </summary>
        public static readonly DependencyProperty ViewClientBookmarksOnlyProperty =
            DependencyProperty.Register("ViewClientBookmarksOnly", typeof(bool), typeof(PrintingBookmarkTextBox), new PropertyMetadata(false, OnViewClientBookmarksOnlyPropertyChanged));

        private static void OnViewClientBookmarksOnlyPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if (source is PrintingBookmarkTextBox printingBookmarkTextBox)
                printingBookmarkTextBox.UpdatePrintingBookmarks();
        }

        public IEnumerable<PrintingBookmarks>? ExcludedBookmarks
        {
            get { return (IEnumerable<PrintingBookmarks>?)GetValue(ExcludedBookmarksProperty); }
            set { SetValue(ExcludedBookmarksProperty, value); }
        }
        /// <summary>
        /// Defaults to null. The callback fires only when a different sequence is assigned, so
        /// adding to or removing from the already-bound collection in place does not rebuild the
        /// list. Assign a new sequence or call UpdatePrintingBookmarks instead.
        /// </summary>
        public static readonly DependencyProperty ExcludedBookmarksProperty =
            DependencyProperty.Register("ExcludedBookmarks", typeof(IEnumerable<PrintingBookmarks>), typeof(PrintingBookmarkTextBox), new PropertyMetadata(default, OnExcludedBookmarksPropertyChanged));

        private static void OnExcludedBookmarksPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if (source is PrintingBookmarkTextBox printingBookmarkTextBox)
                printingBookmarkTextBox.UpdatePrintingBookmarks();
        }

        public ExtendedObservableCollection<PrintingBookmarks>? PrintingBookmarks
        {
            get => _printingBookmarks;
            set
            {
                // Assigning the same instance again returns early, so no redundant PropertyChanged
                // notification is raised.
                if (value == _printingBookmarks)
                    return;

                _printingBookmarks = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(PrintingBookmarks)));
            }
        }

        public bool UseSyntaxEditor
        {
            get { return (bool)GetValue(UseSyntaxEditorProperty); }
            set { SetValue(UseSyntaxEditorProperty, value); }
        }
        public static readonly DependencyProperty UseSyntaxEditorProperty =
            DependencyProperty.Register("UseSyntaxEditor", typeof(bool), typeof(PrintingBookmarkTextBox), new PropertyMetadata(default(bool)));

        #endregion Public Properties

        #region Public Commands

        public ICommand AddBookmarkCommand { get; private set; }

        #endregion Public Commands

        #region Private Command Handlers

        /// <summary>
        /// Treats a null Text as empty and inserts "[bookmark]" at the caret of WatermarkTextBox.
        /// For example, Text "Total: " with the caret at 7 and a selected bookmark X becomes
        /// "Total: [X]". Focus then returns to the text box so the user can keep typing.
        /// </summary>
        private void AddBookmarkCommand_ExecuteHandler(object parameter)
        {
            try
            {
                Text = (Text ?? string.Empty).Insert(WatermarkTextBox.CaretIndex, $"[{SelectedPrintingBookmark}]");
                WatermarkTextBox.Focus();
            }
            catch (Exception exception)
            {
                // Failures, such as a caret index beyond the current Text length which makes
                // Insert throw, are logged at error level instead of propagating. Text stays
                // unchanged in that case.
                Logger.Log(LogLevels.Error, exception, default(LogDestination));
            }
        }
        private bool AddBookmarkCommand_CanExecuteHandler(object parameter) => true;

        #endregion Private Command Handlers

        /// <summary>
        /// Raised only by the PrintingBookmarks setter. The dependency properties notify through
        /// WPF's property system instead.
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged;
    }
}
