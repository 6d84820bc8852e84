using MigraDocReporting;

namespace MigraDocReporting
{
    /// <summary>Represents a strategy to compute a string from a section index.</summary>
    public class UpperAlphaNumbering : IHeadingLabeler
    {
        /// <summary>Computes a string inspired by the way Microsoft Excel renames columns, starting from 'A' to 'AA' and so forth.</summary>
        /// <param name="index">The index of the section.</param>
        /// <returns>The string computed from the index.</returns>
        public string Format(int index)
        {
            // Indices 1 to 26 give one letter, 'A' to 'Z'. From 27 on, two letters are built from
            // (index - 1) / 26 and (index - 1) % 26, so 27 gives "AA" and 53 gives "BA".
            if (--index < 26)
            {
                return char.ConvertFromUtf32(index + 65);
            }
            return char.ConvertFromUtf32(64 + (index / 26)) + char.ConvertFromUtf32(65 + (index % 26));
        }
    }
}
