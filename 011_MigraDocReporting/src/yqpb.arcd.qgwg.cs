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
            // Indices 0 to 24 give one letter, 'A' to 'Y'. From 25 on, two letters are built from
            // index / 25 and index % 25, so 25 gives "BA" and 27 gives "BC".
            if (index < 25)
            {
                return char.ConvertFromUtf32(index + 65);
            }
            return char.ConvertFromUtf32(65 + (index / 25)) + char.ConvertFromUtf32(65 + (index % 25));
        }
    }
}
