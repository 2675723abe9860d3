using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.DataAccess;
using Telerik.Windows.Controls;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    /// <summary>
    /// The master data the grids edit (boards, clips, variants, KSK/order types, modules, clips to test): loaded from
    /// the service with Load and written back with Save.
    /// </summary>
    public class MasterDataViewModel : PageViewModelBase
    {
        private bool _hasChanges;
        private SynchronizationContext _context;

        public ExtendedObservableCollection<OrderType> KSKTypes { get; } = new ExtendedObservableCollection<OrderType>();
        public ExtendedObservableCollection<Variant> Variants { get; } = new ExtendedObservableCollection<Variant>();
        public ExtendedObservableCollection<Board> Boards { get; } = new ExtendedObservableCollection<Board>();
        public ExtendedObservableCollection<Clip> Clips { get; } = new ExtendedObservableCollection<Clip>();
        public ExtendedObservableCollection<ClipGroup> ClipGroups { get; } = new ExtendedObservableCollection<ClipGroup>();
        public ExtendedObservableCollection<ClipToTest> ClipsToTest { get; } = new ExtendedObservableCollection<ClipToTest>();
        public ExtendedObservableCollection<Module> Modules { get; } = new ExtendedObservableCollection<Module>();

        public bool HasChanges
        {
            get => _hasChanges;
            set
            {
                if (value == _hasChanges) return;
                _hasChanges = value;
                RaisePropertyChanged(nameof(HasChanges));
            }
        }

        /// <summary>Raised when the service's master data has been taken into the collections.</summary>
        public event EventHandler Loaded;

        /// <summary>Asks the service for its master data; the service answers the request at once and pushes the data
        /// afterwards (SendDataToClient), which fills the collections.</summary>
        public void Load()
        {
            _context = SynchronizationContext.Current;
            Communication.DataChanged -= Communication_DataChanged;
            Communication.DataChanged += Communication_DataChanged;
            Communication.GetMasterData();
        }

        /// <summary>Sends the collections to the service as its new master data.</summary>
        public void Save()
        {
            Communication.SendData(new DataContainer(ProcessActions.MasterDataSet, Helper.Serialize(new MasterDataMessage { Type = MessageType.ApplyMasterData, MasterData = ToMasterData() }, false)));
            HasChanges = false;
        }

        public void Update(Base.DataTypes.MasterData masterData)
        {
            foreach (var (target, source) in new (System.Collections.IList, System.Collections.IEnumerable)[]
            {
                (KSKTypes, masterData.KSKTypes), (Variants, masterData.Variants), (Boards, masterData.Boards), (ClipGroups, masterData.ClipGroups),
                (ClipsToTest, masterData.ClipsToTest), (Modules, masterData.Modules), (Clips, masterData.Boards.SelectMany(b => b.Clips)),
            })
            {
                target.Clear();
                foreach (var item in source) target.Add(item);
            }
            HasChanges = false;
        }

        public Base.DataTypes.MasterData ToMasterData() => new Base.DataTypes.MasterData
        {
            KSKTypes = KSKTypes.ToList(),
            Variants = Variants.ToList(),
            Boards = Boards.ToList(),
            ClipGroups = ClipGroups.ToList(),
            ClipsToTest = ClipsToTest.ToList(),
            Modules = Modules.ToList(),
        };

        private void Communication_DataChanged(object sender, ClientCallbackEventArgs e)
        {
            if (e.DataContainer.ProcessAction != ProcessActions.MasterDataGet) return;

            var message = Helper.Deserialize<MasterDataMessage>(e.DataContainer.Data);
            // The grids' collections change on the thread that asked (the window's).
            if (_context != null) _context.Send(state => Take(message.MasterData), null); else Take(message.MasterData);
        }

        private void Take(Base.DataTypes.MasterData masterData)
        {
            Update(masterData);
            // the reload after a clip exchange (ClipExchangeConfirmViewModel) shows a progress dialog until the data is taken
            CloseCurrentProgressDialog();
            Loaded?.Invoke(this, EventArgs.Empty);
        }

        // The boards and clips grids delete their rows themselves (a clip also leaves its board); the other grids cancel
        // their delete and leave it to these.
        public void Boards_Deleting(object sender, GridViewDeletingEventArgs e) => HasChanges = true;
        public void Clips_Deleting(object sender, GridViewDeletingEventArgs e) => Remove(Boards.Select(b => b.Clips).ToList(), e);
        public void Variants_Deleting(object sender, GridViewDeletingEventArgs e) => Remove(new[] { Variants }, e);
        public void KSKTypes_Deleting(object sender, GridViewDeletingEventArgs e) => Remove(new[] { KSKTypes }, e);
        public void Modules_Deleting(object sender, GridViewDeletingEventArgs e) => Remove(new[] { Modules }, e);
        public void ClipsToTest_Deleting(object sender, GridViewDeletingEventArgs e) => Remove(new[] { ClipsToTest }, e);

        private void Remove<T>(IEnumerable<IList<T>> lists, GridViewDeletingEventArgs e)
        {
            foreach (var list in lists)
                foreach (var item in e.Items.OfType<T>().ToList()) list.Remove(item);
            HasChanges = true;
        }

        protected override void Dispose(bool disposing)
        {
            Communication.DataChanged -= Communication_DataChanged;
            base.Dispose(disposing);
        }
    }
}
