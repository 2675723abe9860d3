/*
 * Pattern segment described by a start index and a length rather than by text. Both numbers feed
 * one format string for the display name and another for the regex fragment. Each setter adjusts
 * its input to a lower bound and notifies only on a real change.
 */
using System;
using System.Linq;

namespace DORLELIO.Cliptest.Base.Misc.RegexBuilder;

public class MiddleSegment : PatternSegment
{
    private int startIndex;

    private int length;

    public override string SegmentTypeName => EncryptedStrings.Get(4558);

    public override bool SupportsStartIndex => true;

    public override bool SupportsLength => true;

    public override int StartIndex
    {
        get
        {
            return this.startIndex;
        }
        set
        {
            // Negative starts are raised to zero, so -3 is stored as 0.
            int num = Math.Max(0, value);
            if (num != this.startIndex)
            {
                this.startIndex = num;
                this.RaisePropertyChanged(EncryptedStrings.Get(4574));
            }
        }
    }

    public override int Length
    {
        get
        {
            return this.length;
        }
        set
        {
            // Lengths below one are raised to one, so 0 is stored as 1. The field itself starts at
            // 0 until it is first set.
            int num = Math.Max(1, value);
            if (num != this.length)
            {
                this.length = num;
                this.RaisePropertyChanged(EncryptedStrings.Get(4598));
            }
        }
    }

    public override string DisplayName => string.Format(EncryptedStrings.Get(4614), (object)this.StartIndex, (object)this.Length);

    public override string ToRegex()
    {
        return string.Format(EncryptedStrings.Get(4694), (object)this.StartIndex, (object)this.Length);
    }

    /// <summary>
    /// Copying goes through the setters, so the lower bounds are applied again on the clone.
    /// </summary>
    public override PatternSegment Clone()
    {
        return new MiddleSegment
        {
            StartIndex = this.StartIndex,
            Length = this.Length
        };
    }
}
