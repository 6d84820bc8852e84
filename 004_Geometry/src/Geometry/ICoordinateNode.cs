namespace Geometry
{
    /// <summary>
    /// A persistable coordinate system of a stack: maps vectors both ways (Forward, Reverse).
    /// </summary>
    public interface ICoordinateNode
        : IVectorMapper, IPersistable, IDescribable
    {
    }
}
