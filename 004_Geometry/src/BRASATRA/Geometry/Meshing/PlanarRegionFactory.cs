/*
 * Slices segments into polygons by constructing a PlanarRegionBuilder, which does all its work in
 * the constructor.
 */
using System.Collections.Generic;

namespace BRASATRA.Geometry.Meshing
{
    public class PlanarRegionFactory : ISlicer
    {
        public IPolygonSet Slice(IEnumerable<LineSegment> segments, double tolerance)
        {
            return new PlanarRegionBuilder(segments, tolerance);
        }
    }
}
