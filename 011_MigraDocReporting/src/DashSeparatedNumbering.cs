using System.Collections.Generic;
using System.Linq;
using MigraDocReporting;

namespace MigraDocReporting
{
    /// <summary>Represents a string builder strategy to create section labels in mixed uppercase and numeric characters.</summary>
    public class DashSeparatedNumbering : IHeadingNumberFormatter
    {
        private readonly IList<IHeadingLabeler> labelGenerators;

        /// <summary>Initializes a new instance of the <see cref="DashSeparatedNumbering" /> class.</summary>
        /// <param name="labelGenerators">The collection of generators for each level.</param>
        public DashSeparatedNumbering(IList<IHeadingLabeler> labelGenerators)
        {
            this.labelGenerators = labelGenerators;
        }

        /// <summary>Builds a string with a ' - ' separator, each level being represented by a different generator.</summary>
        /// <param name="indices">The indices of the section.</param>
        /// <returns>The label string created from the section index.</returns>
        public string Format(IList<int> indices)
        {
            // Empty indices give an empty string.
            string result = "";

            for (int i = 0; i < indices.Count; i++)
            {
                // There must be one generator for each level; more indices than generators makes
                // the list indexer throw. For example, {1, 2} with decimal parts gives "1 - 2".
                result += labelGenerators[i].Format(indices[i]);
                if (i < indices.Count - 1)
                {
                    result += " - ";
                }
            }

            return result;
        }
    }
}
