namespace DORLELIO.Cliptest.Base.DataTypes.Receiver;

/// <summary>
/// Messages a receiver got, and how many of them were filtered out.
/// </summary>
public class ReceiverStatistic
{
    public long ReceivedMessages { get; set; }

    public long FilteredMessages { get; set; }
}
