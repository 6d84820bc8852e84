/*
 * Declares a polygon set that reports emptiness and enumerates its polygons.
 */
namespace Geometry
{
    using System.Collections.Generic;

    public interface IPolygonSet
    {
        bool IsEmpty { get; }
        IEnumerable<Polygon> GetPolygons();
    }
}
