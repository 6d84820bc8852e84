#region Using

using System.ComponentModel.Composition;
using Core;
using Persistence;

#endregion

namespace Geometry
{
	/// <summary>
	/// Provides functionality to calculate the intersections between a ray and triangles.
	/// </summary>
	[Export]
	public sealed class RayTriangleIntersector : IIntersector
	{
		#region Constants

		/// <summary>
		/// Represents a small epsilon threshold for collisions.
		/// </summary>
		private const double Epsilon = 0.0000001;

		#endregion

		#region Methods

		/// <summary>
		/// Gets the intersection between the ray and the triangle.
		/// </summary>
		/// <param name="ray">The ray.</param>
		/// <param name="triangle">The triangle.</param>
		/// <returns>
		/// The intersection point if the ray collides with the triangle.
		/// </returns>
		public Vector3? Intersect(Ray ray, Triangle triangle)
		{
			// The triangle must hold at least three vertices; any beyond the third are ignored.
			return IntersectTriangle(triangle.Vertices[0], triangle.Vertices[1], triangle.Vertices[2], ray.Direction, ray.Origin);
		}

		/// <summary>
		/// Gets the intersection between the ray and the triangle.
		/// </summary>
		/// <param name="origin">The start point of the ray.</param>
		/// <param name="direction">The direction of the ray.</param>
		/// <param name="triangle">The vertices of the triangle.</param>
		/// <returns>
		/// The intersection point if the ray collides with the triangle.
		/// </returns>
		public Vector3? Intersect(Vector3 origin, Vector3 direction, IVertexSource triangle)
		{
			return IntersectTriangle(triangle.Vertices[0], triangle.Vertices[1], triangle.Vertices[2], direction, origin);
		}

		/// <summary>
		/// Gets the intersection between the line that is defined by start point and 
		/// direction and the triangle that is defined by the vertices 
		/// vertex1, vertex2 and vertex3.
		/// </summary>
		/// <param name="vertex1">The first vertex.</param>
		/// <param name="vertex2">The second vertex.</param>
		/// <param name="vertex3">The third vertex.</param>
		/// <param name="direction">The direction.</param>
		/// <param name="startPoint">The start point.</param>
		/// <returns>The intersection point if the line collides with the 
		/// triangle.</returns>
		private static Vector3? IntersectTriangle(Vector3 vertex1,
			Vector3 vertex2, Vector3 vertex3,
			Vector3 direction, Vector3 startPoint)
		{
			Vector3 edge1 = vertex2 - vertex1;
			Vector3 edge2 = vertex3 - vertex1;
			// The determinant is the triple product of direction and both edges, so it nears zero
			// when the ray runs parallel to the triangle plane.
			Vector3 pvec = direction.Cross(edge2);
			double determinant;

			determinant = edge1.Dot(pvec);

			// Either sign of the determinant passes, so hits are found from both sides of the
			// triangle.
			if (determinant > -RayTriangleIntersector.Epsilon && determinant < RayTriangleIntersector.Epsilon)
				return null;

			double inv_det = 1.0 / determinant;

			Vector3 original = startPoint - vertex1;
			double u = inv_det * original.Dot(pvec);

			// The first barycentric coordinate must lie in [0, 1] for the point to be inside the
			// triangle.
			if (u < 0 || u > 1)
				return null;

			Vector3 qvec = original.Cross(edge1);
			double v = inv_det * direction.Dot(qvec);

			// Together with u, the second coordinate must keep the point within the third edge.
			if (v < 0 || u + v > 1)
				return null;

			double t = inv_det * edge2.Dot(qvec);

			// Only hits in front of the origin count; t at or near zero is treated as no hit, and
			// the direction need not be unit length.
			if (t > RayTriangleIntersector.Epsilon)
				return startPoint + t * direction;
			else
				return null;
		}

		#endregion
	}
}
