/*
 * Stores the three vertex indices of one triangle in a fixed three-slot array, set once by the
 * constructor and read back in the order given.
 */
using System.Collections.Generic;

namespace BRASATRA.Geometry
{
    public class TriangleIndices
    {
        private readonly int[] indices = new int[3];

        public TriangleIndices(int first, int second, int third)
        {
            indices[0] = first;
            indices[1] = second;
            indices[2] = third;
        }

        public IEnumerable<int> Indices
        {
            get
            {
                return indices;
            }
        }
    }
}
