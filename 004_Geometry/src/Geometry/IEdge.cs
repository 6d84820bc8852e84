/*
 * Declares a persistable 2D edge: endpoints, a Changed event, and touch and intersection tests.
 */
namespace Geometry
{
    public interface IEdge
        : IPersistable, ISaveable, IBinaryPersistable, IDescribable
    {
        Point2D Start { get; }

        Point2D End { get; }

        event System.Action Changed;

        bool Touches(Point2D point);

        bool Intersects(IEdge other);
    }
}
