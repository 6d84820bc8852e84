/*
 * Declares a vector mapper exposing a forward transform and an inverse frame.
 */
namespace Geometry
{
    public interface ITransformPair
        : IVectorMapper
    {
        ITransform Forward2 { get; }

        IFrame Inverse { get; }
    }
}
