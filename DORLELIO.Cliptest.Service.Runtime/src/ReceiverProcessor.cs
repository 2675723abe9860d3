/*
 * Builds RS232 receivers from the receiver settings and passes their clip statuses on through
 * three events. UpdateSettings disposes the current receivers before it creates new ones.
 * SetNewClipList replaces the address set that Clip_received filters by, and that set is read
 * again for each received status. Every status goes out unfiltered as ClipReceived first; those
 * whose address is in the set then go out one by one as WriteClipStatus and together as
 * FilteredClipReceived.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.Service.Runtime;

/// <summary>
/// The clip receivers of the service (one per configured receiver). Every received clip status goes out as
/// ClipReceived; those of clips in the current clip list also as FilteredClipReceived and WriteClipStatus.
/// </summary>
public partial class ReceiverProcessor : IDisposable
{
    private readonly List<IClipReceiver> _receivers = new List<IClipReceiver>();
    /// <summary>
    /// SetNewClipList swaps in a whole new set rather than changing this one. It stays empty until
    /// the first call, so before then no status passes the filter.
    /// </summary>
    private HashSet<string> _addresses = new HashSet<string>();

    public event EventHandler<ClipReceivedEventArgs> ClipReceived;
    public event EventHandler<ClipReceivedEventArgs> FilteredClipReceived;
    public event EventHandler<ClipStatusEventArgs> WriteClipStatus;

    public IEnumerable<IClipReceiver> Receivers => _receivers.ToList();

    public void UpdateSettings(IEnumerable<ReceiverSetting> receivers)
    {
        // Without this step the old receivers would stay subscribed in the list next to the new
        // ones, and a status could arrive twice.
        StopReceivers();
        foreach (var setting in receivers ?? Enumerable.Empty<ReceiverSetting>())
        {
            var receiver = new RS232Receiver(setting);
            receiver.DataReceived += Clip_received;
            _receivers.Add(receiver);
            // A receiver that fails to start is still kept and subscribed. GetStatus lists it as
            // faulted while its IsReceiving is false.
            try
            {
                receiver.StartReceiving();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, $"Receiver {setting.Name} could not be started", ex);
            }
        }
    }

    public void SetNewClipList(IEnumerable<Clip> clips)
    {
        // Null clips give an empty set. Null addresses are dropped and duplicate addresses
        // collapse into one entry.
        _addresses = new HashSet<string>((clips ?? Enumerable.Empty<Clip>()).Select(c => c.Address).Where(a => a != null));
    }

    public void Clip_received(object sender, ClipReceivedEventArgs e)
    {
        if (e?.Clips == null)
            return;
        ClipReceived?.Invoke(sender, e);
        // For example, statuses for addresses A and B with the set {A} give ClipReceived with
        // both, one WriteClipStatus for A, then FilteredClipReceived with only A. WriteClipStatus
        // uses this processor as sender; the other two keep the receiver's sender.
        var known = e.Clips.Where(c => _addresses.Contains(c.Address)).ToList();
        if (!known.Any())
            return;
        // the status log gets them before a test takes them in: the press that ends a test is in its test data
        foreach (var clipStatus in known)
            WriteClipStatus?.Invoke(this, new ClipStatusEventArgs(clipStatus));
        FilteredClipReceived?.Invoke(sender, new ClipReceivedEventArgs(known));
    }

    public StatusMessage GetStatus()
    {
        var status = new StatusMessage(true, string.Empty, StatusMessageDescriptions.Receivers);
        // Receivers are split by IsReceiving into the two details, with names joined by "; ". A
        // detail is an empty string when none falls in its group.
        status.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ReceiverReceivingPorts, string.Join("; ", _receivers.Where(r => r.IsReceiving).Select(r => r.Name))));
        status.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ReceiverFaultedPorts, string.Join("; ", _receivers.Where(r => !r.IsReceiving).Select(r => r.Name))));
        return status;
    }

    private void StopReceivers()
    {
        foreach (var receiver in _receivers)
        {
            receiver.DataReceived -= Clip_received;
            receiver.Dispose();
        }
        _receivers.Clear();
    }

    public void Dispose() => StopReceivers();
}
