/*
 * Declares projecting a frame, or building a mutable frame from three coefficients.
 */
namespace Geometry
{
    public interface IFrameAdapter
    {
        IProjectedFrame FromFrame(IFrame frame);

        IMutableFrame FromCoefficients(double first, double second, double third);
    }
}
