using DORLELIO.Cliptest.MasterData.GUI.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.Misc.MasterDataReader;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.MasterData.GUI.Logic
{
    /// <summary>
    /// Processes the import of raw data, i.e. from various CSV files.
    /// </summary>
    public class DataImport
    {
        #region Properties

        /// <summary>
        /// The comparison method.
        /// </summary>
        public const StringComparison StringComparison = System.StringComparison.InvariantCultureIgnoreCase;

        #region MasterDataViewModel TemporaryData

        /// <summary>
        /// Gets / sets the temporary data of the master data viewmodel.
        /// </summary>
        public MasterDataViewModel TemporaryData { get; set; }

        #endregion TemporaryData

        #region SettingsViewModel Settings

        /// <summary>
        /// Gets / sets the settings of the master data viewmodel.
        /// </summary>
        public SettingsViewModel Settings { get; set; }

        #endregion Settings

        #region List<ImportedInformation> Result

        /// <summary>
        /// Holds the specified result list for the out parameter of this class.
        /// </summary>
        public List<ImportedInformation> Result { get; set; }

        #endregion Result

        #region ImportedInformation varianttenstatusEtikettenListe

        /// <summary>
        /// Holds the resulting imported information of the variants file.
        /// </summary>
        public ImportedInformation VariantImportedInformation { get; private set; }

        #endregion varianttenstatusEtikettenListe

        #region ImportedInformation pinstatusEtikettenListe

        /// <summary>
        /// Holds the resulting imported information of the pinstatus file.
        /// </summary>
        public ImportedInformation PinStatusImportedInformation { get; private set; }

        #endregion pinstatusEtikettenListe

        #region ImportedInformation clipListElmListe

        /// <summary>
        /// Holds the resulting imported information of the clips (Clipliste) file.
        /// </summary>
        public ImportedInformation ClipListImportedInformation { get; private set; }

        #endregion clipListElmListe

        #region ImportedInformation coordinatesImport

        /// <summary>
        /// Holds the resulting imported information of the coordinates (Koordinaten) file.
        /// </summary>
        public ImportedInformation CoordinatesImportedInformation { get; private set; }

        #endregion coordinatesImport

        #region ImportedInformation modulesImport

        /// <summary>
        /// Holds the resulting imported information of the modules file.
        /// </summary>
        public ImportedInformation ModulesImportedInformation { get; private set; }

        #endregion modulesImport
        #endregion Properties

        #region ImportFromCsvFiles

        /// <summary>
        /// Imports data from CSV files.
        /// </summary>
        public Task ImportFromCsvFiles()
        {
            // Runs the import on a thread-pool thread; exceptions inside the body are caught and
            // logged there, so the returned task normally completes without a fault even when an
            // import fails.
            return Task.Factory.StartNew(ImportFromCsvFilesAsync);
        }

        /// <summary>
        /// Reads / imports all desired CSV files (variants, pin status, clip list, coordinates, modules) through the <see cref="MasterDataReader"/>.
        /// Takes the settings and clears the result list.
        /// After reading / importing the data from the files it stores the read records in individual arrays before adding
        /// them to the temporary data collection in the main window of the program.
        /// </summary>
        private void ImportFromCsvFilesAsync()
        {
            // Each kind yields a sequence of file paths; an empty sequence means that kind's
            // reader gets no files.
            IEnumerable<string> variantsFiles,
                pinStatusFiles,
                clipListFiles,
                coordinationsFiles,
                modulesFiles;
            string[] separators;
            string commentToken;

            List<Variant> variantsList;
            List<OrderType> orderTypesList;
            List<ClipToTest> clipsToTestList;
            List<Board> boardsList;
            List<ClipGroup> clipGroupsList;
            List<Module> modulesList;

            // Clear previous results
            Result.Clear();

            // If no comment token is set yet, use the default one ("#")
            if (string.IsNullOrEmpty(Settings.ImportSeparators.CommentToken)) { Settings.ImportSeparators.CommentToken = "#"; }

            // One try block covers all five imports, so the first exception skips every later
            // import while the data and results already added stay in place.
            try
            {
                // In shared-folder mode, each kind is told apart by its header line inside one
                // folder; in individual mode every CSV file in the kind's folder is taken.
                if (!Settings.ImportFolders.UseIndividualPaths)
                {
                    // Get the data using the profile paths
                    variantsFiles = MasterDataReader.GetFiles(Settings.ImportFolders.MasterdataFolder, Base.DataTypes.Constants.MasterDataVariantsHeader);
                    pinStatusFiles = MasterDataReader.GetFiles(Settings.ImportFolders.MasterdataFolder, Base.DataTypes.Constants.MasterDataPinStatusHeader);
                    clipListFiles = MasterDataReader.GetFiles(Settings.ImportFolders.MasterdataFolder, Base.DataTypes.Constants.MasterDataClipListHeader);
                    coordinationsFiles = MasterDataReader.GetFiles(Settings.ImportFolders.MasterdataFolder, Base.DataTypes.Constants.MasterDataCoordinatesHeader);
                    modulesFiles = MasterDataReader.GetFiles(Settings.ImportFolders.MasterdataFolder, Base.DataTypes.Constants.MasterDataModulesHeader);
                }
                else
                {
                    // Get the data using the specific paths
                    variantsFiles = from f in Directory.GetFiles(Settings.ImportFolders.VariantsFolder) where f.EndsWith(".csv") select f;
                    // The suffix test here is ordinal and case-sensitive, so a file ending in
                    // ".CSV" is not picked up.
                    pinStatusFiles = from f in Directory.GetFiles(Settings.ImportFolders.PinStatusFolder) where f.EndsWith(".csv") select f;
                    clipListFiles = from f in Directory.GetFiles(Settings.ImportFolders.CliplistFolder) where f.EndsWith(".csv") select f;
                    coordinationsFiles = from f in Directory.GetFiles(Settings.ImportFolders.CoordinatesFolder) where f.EndsWith(".csv") select f;
                    modulesFiles = from f in Directory.GetFiles(Settings.ImportFolders.ModulesFolder) where f.EndsWith(".csv") select f;
                }

                // Get seperators and comment token from the import settings
                separators = Settings.ImportSeparators.GetSeparators();
                // Read after the default above is applied, so it is never null or empty here.
                commentToken = Settings.ImportSeparators.CommentToken;

                // Import variants
                VariantImportedInformation?.Reset();
                // The reset instance is replaced by the one the reader returns; the Reset call
                // only matters for the earlier object, which is what other holders of it would
                // see.
                VariantImportedInformation = MasterDataReader.GetVariants(variantsFiles, separators, commentToken, out variantsList, out orderTypesList);
                // Imported records are appended, not merged, so running the import twice without
                // clearing the temporary data adds duplicates.
                TemporaryData.Variants.AddRange(variantsList);
                TemporaryData.KSKTypes.AddRange(orderTypesList);
                // Results are added in import order, so Result lists variants, boards, clip list,
                // coordinates and modules in that sequence, cut short at the first failure.
                Result.Add(VariantImportedInformation);

                // Import boards and clips
                PinStatusImportedInformation?.Reset();
                // Must run after the variants import: the order types collected so far are passed
                // in, and any further order types it reports are appended to the same collection
                // afterwards.
                PinStatusImportedInformation = MasterDataReader.GetBoardsAndClips(pinStatusFiles, separators, commentToken, TemporaryData.KSKTypes, out boardsList, out clipGroupsList, out orderTypesList);
                TemporaryData.Boards.AddRange(boardsList);
                // Clips are not read separately; they are flattened from the boards just imported,
                // so a board without clips adds none.
                TemporaryData.Clips.AddRange(boardsList.SelectMany(b => b.Clips));
                TemporaryData.ClipGroups.AddRange(clipGroupsList);
                TemporaryData.KSKTypes.AddRange(orderTypesList);
                Result.Add(PinStatusImportedInformation);
                ClipListImportedInformation?.Reset();

                // Import Clipliste
                ClipListImportedInformation = MasterDataReader.GetClipsToTest(clipListFiles, separators, commentToken, TemporaryData.Variants, TemporaryData.Boards, out clipsToTestList);
                TemporaryData.ClipsToTest.AddRange(clipsToTestList);
                Result.Add(ClipListImportedInformation);

                // Import coordinates
                CoordinatesImportedInformation?.Reset();
                // Returns no list of its own; it works against the boards imported above, so it
                // has to follow the boards import.
                CoordinatesImportedInformation = MasterDataReader.GetCoordinates(coordinationsFiles, separators, commentToken, TemporaryData.Boards);
                Result.Add(CoordinatesImportedInformation);

                // Import modules
                ModulesImportedInformation?.Reset();
                ModulesImportedInformation = MasterDataReader.GetModules(modulesFiles, separators, commentToken, out modulesList);
                TemporaryData.Modules.AddRange(modulesList);
                Result.Add(ModulesImportedInformation);
            }
            catch (Exception exception)
            {
                // Errors are shown to the user as a popup instead of being rethrown, so callers
                // awaiting the task cannot tell a failed import from a completed one.
                Logger.Log(LogLevels.Error, exception, LogDestination.POPUP);
            }
        }
        #endregion ImportFromCsvFiles
    }
}
