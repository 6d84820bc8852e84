/*
 * Declares an internal persistable 2D projection and unprojection with a Refreshed event.
 */
namespace Geometry
{
    internal interface IPointSpace
        : IPersistable, ISaveable, IBinaryPersistable, IDescribable
    {
        event System.Action Refreshed;

        Point2D Project(Point2D point);

        Point2D Unproject(Point2D point);
    }
}
