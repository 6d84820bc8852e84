/*
 * Declares producing transform nodes: identity, scaled, composed from a pair, combined from a
 * frame and a transform, and a rescaled node.
 */
namespace Geometry
{
    public interface ITransformFactory
    {
        ITransformNode Scaled(double factor);

        ITransformNode Composed(ITransformPair pair);

        ITransformNode Identity();

        ITransformNode Combined(IFrame frame, ITransform transform);

        ITransformNode ScaledNode(ITransformNode node, double factor);
    }
}
