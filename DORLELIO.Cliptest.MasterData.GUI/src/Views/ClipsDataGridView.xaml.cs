/*
 * Restores the saved layout of the clips grid when the control first loads, and routes row
 * deletion to the view model. On load, a background task reads the master-data app config and
 * picks the config for the clips grid type. Back on the UI thread, it unzips that config's
 * settings string into a memory stream that a Telerik PersistenceManager loads into GridView.
 * Restore failures are logged, not thrown.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Persistence;
using Telerik.Windows.Persistence.Services;
using Telerik.Windows.Persistence.Storage;

using DORLELIO.Cliptest.MasterData.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.DataTypes.Configs.MasterData;
using DORLELIO.Cliptest.Base.DataTypes.Enums;


namespace DORLELIO.Cliptest.MasterData.GUI.Views
{
	/// <summary>
	/// Interaktionslogik für ClipsDataGridView.xaml
	/// </summary>
	public partial class ClipsDataGridView : UserControl
	{
	    public ClipsDataGridView()
	    {
            InitializeComponent();
            this.Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing limits the restore to the first Loaded event, since a control can be
            // loaded again when it is shown again.
            this.Loaded -= OnLoaded;
            // The config is read on a worker thread so that the UI is not blocked meanwhile.
            Task.Factory.StartNew(() =>
            {
                AppConfigMasterData appConfigMasterData = AppConfigMasterData.Load();
                GridViewConfig? existingConfig = appConfigMasterData.GridViewConfigs.FirstOrDefault(c => c.GridType == Enums.GridType.Clips);
                if (existingConfig is null)
                {
                    Logger.Log(LogLevels.Debug, $"No GridViewSettings found for Grid {Enums.GridType.Clips}.");
                    return;
                }
                // GridView is a UI element, so the persistence load must run on the dispatcher
                // thread.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    using (var ms = new MemoryStream())
                    {
                        try
                        {
                            var writer = new StreamWriter(ms);
                            string s = Helper.Unzip(existingConfig.Settings);
                            writer.Write(s);
                            writer.Flush();
                            // Flushing moves the written text into the stream, and rewinding lets
                            // the persistence manager read it from the start.
                            ms.Seek(0, SeekOrigin.Begin);

                            PersistenceManager persistenceManager = new PersistenceManager();
                            persistenceManager.Load(GridView, ms);
                        }
                        catch (Exception e)
                        {
                            Logger.Log(LogLevels.Error, $"An Error occured loading GridViewSettings for Grid {Enums.GridType.Clips}:", e);
                        }
                    }
                });
            });
        }

		private void GridView_Deleting(object sender, GridViewDeletingEventArgs e)
		{
			var vm = this.DataContext as MasterDataViewModel;
			if (vm is not null)
			{
				vm.Clips_Deleting(sender, e);
			}
			else
			{
				e.Cancel = true;
			}
        }
    }
}
