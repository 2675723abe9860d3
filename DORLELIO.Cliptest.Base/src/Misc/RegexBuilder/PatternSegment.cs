using System.ComponentModel;
using System.Text.RegularExpressions;

namespace DORLELIO.Cliptest.Base.Misc.RegexBuilder;

/// <summary>
/// One part of a pattern built from segments; <see cref="ToRegex"/> gives its regular expression.
/// </summary>
public abstract class PatternSegment : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    public abstract string SegmentTypeName { get; }

    public abstract string DisplayName { get; }

    /// <summary>
    /// The Supports flags tell which of Value, StartIndex and Length a segment uses; the base class
    /// uses none of them.
    /// </summary>
    public virtual bool SupportsValue => false;

    public virtual bool SupportsStartIndex => false;

    public virtual bool SupportsLength => false;

    public virtual string Value { get; set; }

    public virtual int StartIndex { get; set; }

    public virtual int Length { get; set; }

    public abstract string ToRegex();

    public abstract PatternSegment Clone();

    /// <summary>
    /// For subclasses. The base properties are auto-properties and do not raise PropertyChanged
    /// themselves.
    /// </summary>
    protected void RaisePropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
}

/// <summary>
/// Literal text of a pattern.
/// </summary>
public class ConstantSegment : PatternSegment
{
    public override string SegmentTypeName => nameof(ConstantSegment);

    public override bool SupportsValue => true;

    public override string DisplayName => Value;

    /// <summary>
    /// Escaped so the text matches literally; "A.1" gives "A\.1". A null Value gives an empty
    /// pattern.
    /// </summary>
    public override string ToRegex() => Regex.Escape(Value ?? string.Empty);

    /// <summary>
    /// Only Value is copied, since it is the only value this segment uses.
    /// </summary>
    public override PatternSegment Clone() => new ConstantSegment { Value = Value };
}
