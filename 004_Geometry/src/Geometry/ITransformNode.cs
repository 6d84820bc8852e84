/*
 * Narrows the pair's Forward2 and Inverse to their mutable interfaces.
 */
namespace Geometry
{
    public interface ITransformNode
        : ITransformPair, IVectorMapper
    {
        new IMutableTransform Forward2 { get; }

        new IMutableFrame Inverse { get; }
    }
}
