/*
 * Extends IFrame with a settable origin and angle, plus copying state to or from another frame.
 */
namespace Geometry
{
    public interface IMutableFrame
        : IFrame, IVectorTransform
    {
        new Vector3 Origin { get; set; }

        new double Angle { get; set; }

        void CopyFrom(IFrame source);

        void CopyInto(IFrame target);
    }
}
