/*
 * Declares a persistable 2D region with bounds, outline, containment, nearest point, signed and
 * plain distance, and the curves where a plane crosses it.
 */
namespace Geometry
{
    public interface IPlanarRegion
        : IPersistable, ISaveable, IBinaryPersistable, IDescribable
    {
        Rectangle Bounds { get; }

        Box Outline { get; }

        bool Contains(Point2D point);

        Vector3 NearestPoint(Point2D point);

        System.Collections.Generic.IList<IParameterCurve> Crossings(Plane plane);

        double SignedDistance(Point2D point);

        double DistanceTo(Point2D point);
    }
}
