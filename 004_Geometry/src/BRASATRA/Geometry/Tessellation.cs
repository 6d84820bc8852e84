/*
 * Holds a tessellation result: the vertex list and the triangles as index triples into it. Both
 * are set once in the constructor and kept as passed rather than copied.
 */
using System.Collections.Generic;

namespace BRASATRA.Geometry
{
	public class Tessellation : IBoundaryResult
	{
		private IList<Point2D> vertices;
		private IEnumerable<TriangleIndices> segments;

		public Tessellation(IList<Point2D> vertices, IEnumerable<TriangleIndices> segments)
		{
			Vertices = vertices;
			Segments = segments;
		}

		public IList<Point2D> Vertices
		{
			get => vertices;
			private set => vertices = value;
		}

		public IEnumerable<TriangleIndices> Segments
		{
			get => segments;
			private set => segments = value;
		}
	}
}
