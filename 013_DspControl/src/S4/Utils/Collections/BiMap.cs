/*
 * Keeps two dictionaries in step, one from first to second and one from second to first, so each
 * pair added through Add can be looked up from either side.
 */
using System.Collections.Generic;

namespace S4.Utils.Collections
{
    /// <summary>
    /// A one-to-one map that is looked up from either side.
    /// </summary>
    public class BiMap<TFirst, TSecond>
    {
        private readonly Dictionary<TFirst, TSecond> forward = new Dictionary<TFirst, TSecond>();
        private readonly Dictionary<TSecond, TFirst> backward = new Dictionary<TSecond, TFirst>();

        public void Add(TFirst first, TSecond second)
        {
            // A first value that is already present makes this Add throw ArgumentException before
            // either dictionary has changed.
            forward.Add(first, second);
            backward.Add(second, first);
        }

        /// <summary>
        /// Both Get overloads use the dictionary indexer, so a key that was never added throws
        /// KeyNotFoundException instead of giving a default value.
        /// </summary>
        public TSecond Get(TFirst first)
        {
            return forward[first];
        }

        public TFirst Get(TSecond second)
        {
            return backward[second];
        }
    }
}
