/*
 * Holds where one clip sits: a board and LED pair, a Left/Top position and an optional icon number
 * and style, set either through properties after the parameterless constructor or all at once.
 */
using DORLELIO.Library.FontAwesome.WPF;
using System;

namespace DORLELIO.Cliptest.Service.Backend.Csv;

[Serializable]
public class ClipPosition
{
    public string Board { get; set; }
    public int Led { get; set; }

    public double Left { get; set; }
    public double Top { get; set; }
    /// <summary>
    /// Both icon values are nullable and are stored independently of each other.
    /// </summary>
    public int? IconNumber { get; set; }
    public FontAwesomeStyle? IconStyle { get; set; }

    /// <summary>
    /// Parameterless constructor
    /// </summary> 
    public ClipPosition()
    {
    }

    /// <summary>
    /// Full constructor
    /// </summary>
    public ClipPosition(string board, int led, double left, double top, int? iconNumber, FontAwesomeStyle? iconStyle)
    {
        Board = board;
        Led = led;
        Left = left;
        Top = top;
        IconNumber = iconNumber;
        IconStyle = iconStyle;
    }
}
