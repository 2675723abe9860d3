/*
 * Pattern segment that holds one text value and turns it into a regex fragment and a display name
 * through format strings. The parser builds it from raw text, and Clone copies it through the
 * Value setter.
 */
namespace DORLELIO.Cliptest.Base.Misc.RegexBuilder;

public class EndsWithSegment : PatternSegment
{
    private string value;

    public override string SegmentTypeName => EncryptedStrings.Get(4492);

    public override bool SupportsValue => true;

    public override string Value
    {
        get
        {
            return this.value;
        }
        set
        {
            // A null value is stored as an empty string. The change notification fires only when
            // the incoming value differs from the stored one.
            if (!(value == this.value))
            {
                this.value = (value ?? string.Empty);
                this.RaisePropertyChanged(EncryptedStrings.Get(4366));
            }
        }
    }

    public override string DisplayName => string.Format(EncryptedStrings.Get(4512), (object)this.Value);

    public override string ToRegex()
    {
        return string.Format(EncryptedStrings.Get(4546), (object)this.Value);
    }

    public override PatternSegment Clone()
    {
        return new EndsWithSegment
        {
            Value = this.Value
        };
    }
}
