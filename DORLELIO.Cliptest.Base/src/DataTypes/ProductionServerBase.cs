/*
 * Abstract base for production servers behind IProductionServer, where each concrete server
 * supplies connection handling, client registration, clip lists, logging, settings and variant
 * lookup. The base holds the seven events the interface exposes. C# lets field-like events be
 * invoked only inside their declaring class, so subclasses raise TestStart, SettingsChanged and
 * ErrorOccured through the protected On methods here. Dispose is left abstract, and subclasses
 * share the protected _disposed flag.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.DataTypes.Receiver.EventArgs;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.XMLExport;
using System.Windows.Controls;
using Test = DORLELIO.Cliptest.Base.DataTypes.Test;

namespace DORLELIO.Cliptest.Base.DataTypes
{
    public abstract class ProductionServerBase : IProductionServer, IDisposable
    {
        /// <summary>
        /// Nothing in this class sets or reads this flag, so each subclass's Dispose must maintain
        /// it itself.
        /// </summary>
        protected bool _disposed;

        #region public properties
        public abstract string Name { get; }
        public abstract UserControl UiElement { get; }
        public abstract bool ClipsToTestAvailable { get; }
        public abstract bool IsConnected { get; }

        /// <summary>
        /// This abstract member fulfils IDisposable, so every concrete server must release its own
        /// connections and resources here.
        /// </summary>
        public abstract void Dispose();
        #endregion //public properties

        #region events
        /// <summary>
        /// Subclasses cannot invoke these events directly and need a protected raiser declared in
        /// this class to fire them.
        /// </summary>
        public event EventHandler<ProductionInterfaceRequestEventArgs> TestStart;
        public event EventHandler<ProductionInterfaceRequestEventArgs> TestInProcess;
        public event EventHandler<ProductionInterfaceRequestEventArgs> TestStop;
        public event EventHandler<ProductionInterfaceStateEventArgs> ConnectionEstablishedChanged;
        public event EventHandler<EventArgs> SettingsChanged;
        public event EventHandler<ProductionInterfaceErrorEventArgs> ErrorOccured;
        public event EventHandler<ProductionInterfaceActionEventArgs> RequestAction;

        /// <summary>
        /// Raises the <see cref="TestStart" /> event.
        /// </summary>
        /// <param name="e">The <see cref="ProductionInterfaceRequestEventArgs"/> instance containing the event data.</param>
        protected virtual void OnTestStart(ProductionInterfaceRequestEventArgs e)
        {
            // The null-conditional call reads the delegate once, so with no subscribers nothing
            // happens and an unsubscribe on another thread cannot cause a null reference here.
            TestStart?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="SettingsChanged" /> event.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected virtual void OnSettingsChanged(EventArgs e)
        {
            SettingsChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="ErrorOccured" /> event.
        /// </summary>
        /// <param name="e">The <see cref="ProductionInterfaceErrorEventArgs"/> instance containing the event data.</param>
        protected virtual void OnErrorOccured(ProductionInterfaceErrorEventArgs e)
        {
            // Handlers run synchronously on the caller's thread, so an exception thrown by a
            // handler propagates back into the subclass that reported the error.
            ErrorOccured?.Invoke(this, e);
        }
        #endregion // events

        #region public methods

        /// <summary>
        /// A false return means initialisation failed, with the reason passed back through error
        /// rather than thrown.
        /// </summary>
        public abstract bool Init(IBackend backend, out string error);
        public abstract bool TestConnection(out string error);
        public abstract void RegisterClient(string clientId, ClientSettings.ClientSettings settings);
        public abstract void UnregisterClient(string clientId);

        /// <summary>
        /// Quits all processes that are currently in status Head; sets all processes ready for retest
        /// </summary>
        public abstract void QuitHeadRequestNIO(string workplace, ProductionInterfaceProcessStatus newStatus);
        public abstract IEnumerable<int> GetClipsToTest(string board, string ksk, string workplace, bool filterClipsByWorkplace);
        public abstract void WriteErrorLog(Test test);
        public abstract void WriteClipLog(Test test);
        public abstract void WriteClipsToTest(ExportTest exportTest);
        /// <summary>
        /// This takes the event arguments directly, so the owner of the test processor must forward
        /// its event to this method.
        /// </summary>
        public abstract void TestProcessor_TestChangedEvent(TestChangedEventArgs e);
        public abstract bool ResetProcessStatus(string workplace, TestType type, string board);
        public abstract XElement GetInfo();
        public abstract StatusMessage GetStatus();
        public abstract bool HandleScanMessage(string clientId, ScannerMessage scanMessage, string workplace);
        public abstract void SaveSettings();
        public abstract void UpdateSettings();
        public abstract bool SendAnonymousObject(DataContainer data);
        public abstract Variant GetVariant(string clientId, string variant, string kskType, TestType testType);
        public abstract IEnumerable<Variant> GetVariants(string clientId);
        public abstract void ActionResponseReceived(ProductionInterfaceActionEventArgs response);
        public abstract bool CanTestBeFinished(Test test);
        /// <summary>
        /// The class constraint lets implementations return null when a backend value is not
        /// available.
        /// </summary>
        public abstract T GetValue<T>(BackendValueTypes type) where T : class;
        public abstract void ReceiverProcessor_ClipChanged(ClipReceivedEventArgs e);

        #endregion public methods
    }
}
