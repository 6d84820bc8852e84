/*
 * Declares a read-only list of 3D vertices.
 */
namespace Geometry
{
    using System.Collections.Generic;

    public interface IVertexSource
    {
        IReadOnlyList<Vector3> Vertices { get; }
    }
}
