/*
 * Extends ITransform with settable scales, X shear and translation, plus copying to or from
 * another transform; ShearY stays read-only.
 */
namespace Geometry
{
    public interface IMutableTransform
        : ITransform, IVectorTransform
    {
        new double ScaleX { get; set; }

        new double ScaleY { get; set; }

        new double ShearX { get; set; }

        new Vector3 Translation2 { get; set; }

        void CopyFrom(ITransform source);

        void CopyInto(ITransform target);
    }
}
