/*
 * Pattern segment whose text is used unchanged as the regex fragment. The parser returns it for
 * any stretch that the other segment expressions do not match.
 */
namespace DORLELIO.Cliptest.Base.Misc.RegexBuilder;

public class RawRegexSegment : PatternSegment
{
    private string value;

    public override string SegmentTypeName => EncryptedStrings.Get(4742);

    public override bool SupportsValue => true;

    public override string Value
    {
        get
        {
            return this.value;
        }
        set
        {
            if (!(value == this.value))
            {
                // Null becomes an empty string, and the notification fires only for a differing
                // value.
                this.value = (value ?? string.Empty);
                this.RaisePropertyChanged(EncryptedStrings.Get(4366));
            }
        }
    }

    public override string DisplayName => string.Format(EncryptedStrings.Get(4756), (object)this.Value);

    public override string ToRegex()
    {
        // Nothing is escaped here, so the value must already be valid regex text.
        return this.Value;
    }

    public override PatternSegment Clone()
    {
        return new RawRegexSegment
        {
            Value = this.Value
        };
    }
}
