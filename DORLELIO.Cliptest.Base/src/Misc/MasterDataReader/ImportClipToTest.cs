/*
 * Holds one clip-to-test entry: an LED number, variant name, board, comment and workplaces. The
 * constructor assigns all five values as passed, with no checks.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Win32;

namespace DORLELIO.Cliptest.Base.Misc.MasterDataReader;
public partial class ImportClipToTest
{
  public int ClipLed { get; set; }

  public string VariantName { get; set; }

  public string Board { get; set; }

  public string Comment { get; set; }

  public IEnumerable<string> Workplaces { get; set; }

  public ImportClipToTest(int led, string variant, string board, string comment, IEnumerable<string> workplaces)
  {
    ClipLed = led;
    VariantName = variant;
    Board = board;
    Comment = comment;
    // The sequence reference is kept as is, so a lazy sequence is enumerated again on each read.
    Workplaces = workplaces;
  }
}
