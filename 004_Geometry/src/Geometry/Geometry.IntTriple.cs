/*
 * Holds three integers in a fixed array and exposes them, in constructor order, as an enumerable
 * sequence.
 */
using System.Collections.Generic;

namespace Geometry
{
    public class IntTriple
    {
        private readonly int[] values = new int[3];

        public IntTriple(int first, int second, int third)
        {
            values[0] = first;
            values[1] = second;
            values[2] = third;
        }

        public IEnumerable<int> Values => values;
    }
}
