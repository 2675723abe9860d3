using System.Collections.Specialized;

namespace DORLELIO.PrintProcessor.Base.Misc
{
    /// <summary>
    /// Provides conversion between char symbols on code words and vica versa.
    /// </summary>
    public interface IDorlelioEncoderCodePage
    {
        /// <summary>
        /// Bit lenght of coreword on any symbol.
        /// </summary>
        int LengthOfCodeword { get; set; }

        /// <summary>
        /// Parse passed symbol in cordeword.
        /// </summary>
        /// <param name="symbol">Symbol to convert.</param>
        /// <returns>Codeword or null.</returns>
        BitVector32? GetCodeOnSymbol(char symbol);

        /// <summary>
        /// Parse passed codeword in symbol.
        /// </summary>
        /// <param name="code">Codeword to convert.</param>
        /// <returns>Symbol or null.</returns>
        char? GetSymbolOnCode(BitVector32 code);
    }
}
