/*
 * Declares a read-only transform of X and Y scale and shear plus a translation, with a mutable
 * copy.
 */
namespace Geometry
{
    public interface ITransform
        : IVectorTransform
    {
        double ScaleX { get; }

        double ScaleY { get; }

        double ShearX { get; }

        double ShearY { get; }

        Vector3 Translation2 { get; }

        IMutableTransform ToMutable();
    }
}
