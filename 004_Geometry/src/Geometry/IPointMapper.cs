/*
 * Declares a persistable two-way 2D point mapping with a Remapped event.
 */
namespace Geometry
{
    public interface IPointMapper
        : IPersistable, ISaveable, IBinaryPersistable, IDescribable
    {
        event System.Action Remapped;

        Point2D MapForward(Point2D point);

        Point2D MapBackward(Point2D point);
    }
}
