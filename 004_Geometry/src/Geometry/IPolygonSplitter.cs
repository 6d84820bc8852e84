/*
 * Declares splitting one polygon against other polygons into an IPolygonResult.
 */
namespace Geometry
{
    public interface IPolygonSplitter
    {
        IPolygonResult Split(Polygon polygon, System.Collections.Generic.IEnumerable<Polygon> others);
    }
}
