/*
 * Mirrors the ends-with segment. It holds one text value, stores null as empty in the setter,
 * formats the value into a display name and a regex fragment, and is copied by Clone through that
 * setter.
 */
namespace DORLELIO.Cliptest.Base.Misc.RegexBuilder;

public class StartsWithSegment : PatternSegment
{
    private string value;

    public override string SegmentTypeName => EncryptedStrings.Get(3502);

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
                this.value = (value ?? string.Empty);
                this.RaisePropertyChanged(EncryptedStrings.Get(4366));
            }
        }
    }

    public override string DisplayName => string.Format(EncryptedStrings.Get(4308), (object)this.Value);

    public override string ToRegex()
    {
        // When the parser rebuilds such a segment from pattern text, it unescapes the captured
        // value before assigning it here.
        return string.Format(EncryptedStrings.Get(4356), (object)this.Value);
    }

    public override PatternSegment Clone()
    {
        return new StartsWithSegment
        {
            Value = this.Value
        };
    }
}
