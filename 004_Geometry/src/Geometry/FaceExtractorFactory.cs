/*
 * Builds a FaceExtractor for the IContourBuilder interface; all the work happens in that class's
 * constructor.
 */
using System.Collections.Generic;

namespace Geometry
{
    public class FaceExtractorFactory : IContourBuilder
    {
        public IPolygonSet Build(IEnumerable<LineSegment2D> segments, double tolerance)
        {
            return new FaceExtractor(segments, tolerance);
        }
    }
}
