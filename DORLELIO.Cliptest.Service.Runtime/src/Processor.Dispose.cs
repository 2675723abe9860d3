/*
 * Shuts down the Processor with the dispose pattern, using a _disposed flag so that repeated calls
 * do nothing. With disposing true, it clears resumed tests, requests a master data backup and
 * detaches the log handler. It then stops the license manager and stores the returned license in
 * freshly loaded settings. Next it goes through the components in a fixed order: it removes this
 * object's event handlers, disposes the component and sets its field to null. Last, it disposes
 * and drops all clients.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.DataTypes.Entities;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace DORLELIO.Cliptest.Service.Runtime;

public partial class Processor : IDisposable
{
    #region Dispose

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Dispose(bool disposing)
    {
        // A second call returns here, so no component is disposed twice.
        if (_disposed)
        {
            return;
        }

        if (disposing)
        {
            Logger.Log(LogLevels.Debug, "Processor wird freigegeben");

            _resumedTests?.Clear();

            // The backup is requested before any component below is disposed. If there is no
            // config, the backup directory passed is null.
            CreateMasterDataBackup(new BackupMessage(true, true, false, _config?.BackupDirectory), true);

            Logger.LogMessageAdded -= _log;

            if (_licenseManager is not null)
            {
                _licenseManager.LicenseChanged -= OnLicenseChanged;

                // Settings are reloaded from storage rather than saving the in-memory _config. The
                // license returned by Stop is then written into this reloaded copy.
                var xok = LoadSettings(out var cfg, out var errorMessage);
                _config = cfg;

                _config.License = _licenseManager.Stop();

                // The settings are saved only when loading succeeded. Otherwise the failure is
                // logged as fatal and nothing is written.
                if (!xok)
                {
                    Logger.Log(LogLevels.Fatal, "Fehlgeschlagen" + errorMessage);
                }
                else
                {
                    _config.Save();
                }

                _licenseManager.Dispose();
                _licenseManager = null;
            }

            if(_purgeManager is not null)
            {
                _purgeManager.DisablePurgeRequested-= PurgeSettings_PurgeReceived;
                _purgeManager.Dispose();
                _purgeManager = null;
            }

            if(_productionInterface is not null)
            {
                _productionInterface.ConnectionEstablishedChanged -= productionInterface_ConnectionStateChanged;
                _productionInterface.TestStart -= productionServer_Request;
                _productionInterface.TestStop -= productionServer_TestStop;
                _productionInterface.ErrorOccured -= productionServer_Error;
                _productionInterface.RequestAction -= ProductionServer_ActionRequested;
                _productionInterface.Dispose();
                _productionInterface = null;
            }

            if (_receiverProcessor is not null)
            {
                _receiverProcessor.FilteredClipReceived -= Receiver_ClipChanged;

                // This handler belongs to the master data processor, so it must be detached while
                // _masterdataProcessor is still set. That field is cleared only further down.
                if (_masterdataProcessor is not null)
                {
                    _receiverProcessor.WriteClipStatus -= _masterdataProcessor._receiverProcessor_WriteClipStatus;
                }

                _receiverProcessor.Dispose();
                _receiverProcessor = null;
            }

            if (_scannerProcessor is not null)
            {
                _scannerProcessor.ScanReceived -= Service_ScannerReceived;
                _scannerProcessor.Dispose();
                _scannerProcessor = null;
            }

            if(_masterdataProcessor is not null)
            {
                _masterdataProcessor.ClipListChanged -= _masterdataProcessor_ClipListChanged;
                _masterdataProcessor.Dispose();
                _masterdataProcessor = null;
            }

            if (_eventManager is not null)
            {
                _eventManager.Dispose();
                _eventManager = null;
            }

            if (_testProcessor is not null)
            {
                _testProcessor.TestChanged -= OnTestChanged;
                _testProcessor.BoardStatusChanged -= OnBoardStatusChanged;
                _testProcessor.Dispose();
                _testProcessor = null;
            }

            if (_clients is not null)
            {
                // Each client is disposed before the list is cleared and the field is set to null.
                foreach (var client in _clients)
                {
                    client.Dispose();
                }

                _clients.Clear();
                _clients = null;
            }

            Logger.Log(LogLevels.Debug, "Processor freigegeben");
        }

        // The flag is set even when disposing is false, in which case nothing was released.
        _disposed = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispose()
    {
        Dispose(true);
        // Finalization is suppressed because Dispose(true) has already run the cleanup.
        GC.SuppressFinalize(this);
    }

    #endregion
}
