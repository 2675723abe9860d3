/*
 * Splits a pattern string back into segments. Parse cuts the text around each match of the
 * raw-text expression and turns each match into a constant segment. Each stretch between matches
 * becomes one segment chosen by ParseRaw. ParseRaw tries the middle, starts-with and ends-with
 * expressions in that order and falls back to a raw regex segment.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace DORLELIO.Cliptest.Base.Misc.RegexBuilder;

public static class PatternSegmentParser
{
    /// <summary>
    /// The four expressions are built and compiled once per process, and every parse reuses them.
    /// </summary>
    private static readonly Regex RawTextRegex = new Regex(EncryptedStrings.Get(3086), System.Text.RegularExpressions.RegexOptions.Compiled);

    private static readonly Regex MiddleRegex = new Regex(EncryptedStrings.Get(4822), System.Text.RegularExpressions.RegexOptions.Compiled);

    private static readonly Regex StartsWithRegex = new Regex(EncryptedStrings.Get(4928), System.Text.RegularExpressions.RegexOptions.Compiled);

    private static readonly Regex EndsWithRegex = new Regex(EncryptedStrings.Get(4964), System.Text.RegularExpressions.RegexOptions.Compiled);

    public static IEnumerable<PatternSegment> Parse(string pattern)
    {
        List<PatternSegment> list = new List<PatternSegment>();
        // Index just past the last match; text before it has already been turned into segments.
        int num = 0;
        string text = pattern ?? string.Empty;
        foreach (Match item in RawTextRegex.Matches(text))
        {
            // Only a non-empty gap creates a segment. For example, with num at 0 and a match at
            // index 3, characters 0 to 2 go to ParseRaw, and num then moves to the end of the
            // match.
            if (item.Index > num)
            {
                list.Add(ParseRaw(text.Substring(num, item.Index - num)));
            }
            list.Add(new ConstantSegment
            {
                Value = item.Groups[1].Value
            });
            num = item.Index + item.Length;
        }
        if (num < text.Length)
        {
            // This is the text after the last match, or the whole input when nothing matched. A
            // null or empty pattern gives an empty list.
            list.Add(ParseRaw(text.Substring(num)));
        }
        return list;
    }

    private static PatternSegment ParseRaw(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return new RawRegexSegment();
        }
        // The first expression that succeeds wins, so a value that matches several is read as a
        // middle segment before the others are tried.
        Match match = MiddleRegex.Match(value);
        if (match.Success)
        {
            // int.Parse throws on text that is not a valid int, which fails the whole Parse.
            // Parsed values still pass through the setters' lower bounds.
            return new MiddleSegment
            {
                StartIndex = int.Parse(match.Groups[EncryptedStrings.Get(4778)].Value),
                Length = int.Parse(match.Groups[EncryptedStrings.Get(4792)].Value)
            };
        }
        Match match2 = StartsWithRegex.Match(value);
        if (match2.Success)
        {
            // Unescape reverses regex escaping, so Value holds the plain text.
            return new StartsWithSegment
            {
                Value = Regex.Unescape(match2.Groups[EncryptedStrings.Get(4808)].Value)
            };
        }
        Match match3 = EndsWithRegex.Match(value);
        if (match3.Success)
        {
            return new EndsWithSegment
            {
                Value = Regex.Unescape(match3.Groups[EncryptedStrings.Get(4808)].Value)
            };
        }
        return new RawRegexSegment
        {
            Value = value
        };
    }
}
