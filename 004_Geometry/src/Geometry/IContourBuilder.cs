/*
 * Declares turning 2D line segments into a polygon set within a tolerance.
 */
namespace Geometry
{
    using System.Collections.Generic;

    public interface IContourBuilder
    {
        IPolygonSet Build(IEnumerable<LineSegment2D> segments, double tolerance);
    }
}
