using System.Collections.Generic;
using System.Linq;
using MigraDocReporting;

namespace MigraDocReporting
{
    /// <summary>Represents a string builder strategy to create section labels in mixed numeric characters.</summary>
    public class DotSeparatedNumbering : IHeadingNumberFormatter
    {
        private readonly IList<IHeadingLabeler> labelGenerators;

        /// <summary>Initializes a new instance of the <see cref="DotSeparatedNumbering" /> class.</summary>
        /// <param name="prefixGenerators">The collection of generators for the levels of the section label.</param>
        public DotSeparatedNumbering(IList<IHeadingLabeler> prefixGenerators)
        {
            labelGenerators = prefixGenerators;
        }

        /// <summary>Builds the label of a section with a '.' separator, each level being represented by a different generator.</summary>
        /// <param name="indices">The coordinates of the section in the report tree.</param>
        /// <returns>The label created from the section index.</returns>
        /// <remarks>If there are more coordinates than generators for level, the level is represented by the last one in the generators collection.</remarks>
        public string Format(IList<int> indices)
        {
            // Empty indices give an empty string.
            string result = "";

            for (int i = 0; i < indices.Count; i++)
            {
                // Levels deeper than the generator list reuse the last generator. An empty
                // generator list makes Last() throw when indices are present.
                if (i > labelGenerators.Count - 1)
                {
                    result += labelGenerators.Last().Format(indices[i]);
                }
                else
                {
                    result += labelGenerators[i].Format(indices[i]);
                }
                if (i < indices.Count - 1)
                {
                    // The separator goes only between levels, so {1, 2, 3} with decimal parts
                    // gives "1.2.3" with no trailing dot.
                    result += ".";
                }
            }

            return result;
        }
    }
}
