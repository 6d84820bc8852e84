using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace MigraDocReporting
{
    /// <summary>Provides a mechanism to number the elements within a report.</summary>
    public class NumberingState
    {
        /// <summary>
        /// counters[i] holds the current number at depth i. Entries are added lazily by Increment.
        /// </summary>
        private readonly System.Collections.Generic.List<int> counters = new System.Collections.Generic.List<int>();

        /// <summary>
        /// Depth starts at 0, the top level.
        /// </summary>
        private int level;

        /// <summary>Gets the current element numbers.</summary>
        /// <returns>A <see cref="System.Collections.ObjectModel.ReadOnlyCollection{Int32}" /> containing the different level indices of the current element.</returns>
        public ReadOnlyCollection<int> Snapshot
        {
            get
            {
                List<int> result = new List<int>();
                // Reads counters 0..level, so Increment must have run at the current depth first;
                // otherwise counters[level] does not exist and the indexer throws.
                for (int i = 0; i <= level; i++)
                {
                    result.Add(counters[i]);
                }
                return new ReadOnlyCollection<int>(result);
            }
        }

        /// <summary>Increments the index of the current element by one.</summary>
        /// <exception cref="System.Exception">The element numbers get in an unstable state.</exception>
        public void Increment()
        {
            if (level < 0)
            {
                throw new System.Exception();
            }
            // The list grows by one only when this depth is reached for the first time after
            // Descend.
            if (counters.Count <= level)
            {
                counters.Add(0);
            }
            // Example: Increment twice gives [2]; Descend then Increment gives [2, 1], and
            // Snapshot is {2, 1}.
            counters[level]++;
        }

        /// <summary>Deepens the elements numbering by creating one more dimension.</summary>
        public void Descend()
        {
            level++;
        }

        /// <summary>Resets the element numbering to the upper dimension.</summary>
        /// <exception cref="System.InvalidOperationException">The element numbers get in an unstable state.</exception>
        public void Ascend()
        {
            if (level < 0)
            {
                throw new System.InvalidOperationException();
            }
            // Resets the counter of the depth being left, so entering it again restarts at 1.
            if (counters.Count - 1 >= level)
            {
                counters[level] = 0;
            }
            // An Ascend at depth 0 leaves the level at -1, and the next Increment or Ascend
            // throws.
            level--;
        }
    }
}
