using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace DORLELIO.PrintProcessor.Base.Misc
{
    /// <summary>Encodes a message into bits through a code page, each code word most significant bit first.</summary>
    public static class DorlelioEncoder
    {
        public static BitArray Encode(IDorlelioEncoderCodePage codePage, string message)
        {
            var bits = new List<bool>();
            foreach (char symbol in message ?? "")
            {
                BitVector32 code = codePage.GetCodeOnSymbol(symbol) ?? throw new FormatException($"Symbol [{symbol}] is not in the code page.");
                for (int i = codePage.LengthOfCodeword - 1; i >= 0; i--)
                    bits.Add(((code.Data >> i) & 1) == 1);
            }
            return new BitArray(bits.ToArray());
        }
    }

    /// <summary>6-bit code page of VDA 5500 RFID tags: the low six bits of ASCII 0x20-0x5F ('!' is the EOT code word).</summary>
    public class VwRfidCodePage : IDorlelioEncoderCodePage
    {
        public int LengthOfCodeword { get; set; } = 6;

        public BitVector32? GetCodeOnSymbol(char symbol)
        {
            if (symbol < 0x20 || symbol > 0x5F)
                return null;
            return new BitVector32(symbol & 0x3F);
        }

        public char? GetSymbolOnCode(BitVector32 code)
        {
            int value = code.Data & 0x3F;
            return (char)(value < 0x20 ? value + 0x40 : value);
        }
    }

    /// <summary>Fill bits of VDA 5500 padding: repeated 6-bit space code words (100000).</summary>
    public static class RfidPaddingMasks
    {
        public static readonly bool[] VDA5500UmPad = { true, false, false, false, false, false, true, false, false, false, false, false, true, false, false };
        public static readonly bool[] VDA5500EpcPad = VDA5500UmPad;
    }
}
