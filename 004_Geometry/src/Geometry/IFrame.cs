/*
 * Declares a read-only vector transform with origin, angle, quaternion and mutable copy.
 */
namespace Geometry
{
    public interface IFrame
        : IVectorTransform
    {
        Vector3 Origin { get; }

        double Angle { get; }

        IMutableFrame ToMutable();

        Quaternion Matrix { get; }
    }
}
