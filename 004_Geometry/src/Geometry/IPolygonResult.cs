/*
 * Declares a result of integer-triple segments over a list of 2D points.
 */
using System.Collections.Generic;

namespace Geometry
{
    public interface IPolygonResult
    {
        IEnumerable<IntTriple> Segments { get; }

        IList<Point2D> Points { get; }
    }
}
