#region Using

using System.ComponentModel.Composition;
using System.Linq;
using Core;

#endregion

namespace Geometry
{
	/// <summary>
	/// Takes a collection of points and generates an aligned coordinate
	/// frame for this collection.
	/// </summary>
	[Export]
	public class PlaneFitter : IHullBuilder
	{
		#region Methods

		/// <summary>
		/// Creates a coordinate frame aligned with the provided points.
		/// </summary>
		/// <param name="points">The points.</param>
		/// <returns>The frame aligned with the points.</returns>
		public CoordinateFrame BuildHull(System.Collections.Generic.IEnumerable<Vector3> points)
		{
			// The points are enumerated more than once, so a lazy sequence is evaluated several
			// times.
			return this.BuildFrame(this.GetMainDirection(points.ToArray()), points);
		}

		/// <summary>
		/// Creates a coordinate frame with the given direction for the
		/// provided points.
		/// </summary>
		/// <param name="directionX">The direction.</param>
		/// <param name="points">The points.</param>
		/// <returns>The frame aligned with the points.</returns>
		private CoordinateFrame BuildFrame(Vector3 directionX, System.Collections.Generic.IEnumerable<Vector3> points)
		{
			// A plane through the origin whose normal is the main direction, so signed distance
			// measures position along that direction.
			Plane directionXLine = new Plane(directionX, 0);

			Plane line1 = this.GetAveragePlane(directionXLine, points);
			Vector3 directionY = this.GetSideDirection(line1);
			Vector3 directionZ = this.GetThirdDirection(directionY, line1);

			// Flipping the third axis keeps the frame right-handed when the averaged plane turned
			// its normal against the main direction.
			if (this.IsOpposite(directionXLine, line1))
				directionZ = -directionZ;

			return new CoordinateFrame(line1, Vector3.Zero(), directionY, directionZ);
		}

		/// <summary>
		/// Gets the plane that lies at the average signed distance of the
		/// points, oriented so that this distance is not negative.
		/// </summary>
		/// <param name="plane">The plane giving the direction.</param>
		/// <param name="points">The points.</param>
		/// <returns>The shifted plane.</returns>
		private Plane GetAveragePlane(Plane plane, System.Collections.Generic.IEnumerable<Vector3> points)
		{
			// An empty sequence divides zero by zero here and yields NaN.
			double average = points.Sum(point => plane.SignedDistance(point)) / points.Count();

			Vector3 direction = plane.Normal;

			// The normal is flipped so that the plane distance is never negative. For example, an
			// average of -2 along n becomes 2 along -n.
			if (average < 0)
			{
				average = -average;
				direction = -direction;
			}

			return new Plane(direction, average);
		}

		/// <summary>
		/// Gets a direction perpendicular to the plane direction and the z axis.
		/// </summary>
		/// <param name="plane">The plane.</param>
		/// <returns>The side direction.</returns>
		private Vector3 GetSideDirection(Plane plane)
		{
			Vector3 normal = new Vector3(0, 0, 1);

			// A plane normal parallel to the z axis makes this product zero and the side direction
			// undefined.
			normal = normal.Cross(plane.Normal);

			return normal.Normalized();
		}

		/// <summary>
		/// Gets the direction perpendicular to the plane direction and the
		/// side direction.
		/// </summary>
		/// <param name="directionY">The side direction.</param>
		/// <param name="plane">The plane.</param>
		private Vector3 GetThirdDirection(Vector3 directionY, Plane plane)
		{
			return plane.Normal.Cross(directionY);
		}

		/// <summary>
		/// Determines whether the directions of two planes point away from
		/// each other.
		/// </summary>
		/// <param name="first">The first plane.</param>
		/// <param name="second">The second plane.</param>
		private bool IsOpposite(Plane first, Plane second)
		{
			return first.Normal.Dot(second.Normal) < 0;
		}

		/// <summary>
		/// Takes all elements in a collection but omits the last entry.
		/// </summary>
		/// <param name="collection">The collection.</param>
		/// <returns>All elements without the last entry.</returns>
		private Vector3[] WithoutLast(System.Collections.Generic.IEnumerable<Vector3> collection)
		{
			// An empty collection gives Take(-1), which returns no elements.
			return collection.Take(collection.Count() - 1).ToArray();
		}

		/// <summary>
		/// Gets the normal of the surface spanned by the points.
		/// </summary>
		/// <returns>The face normal.</returns>
		private Vector3 GetFaceNormal(Vector3[] points)
		{
			Vector3 result = Vector3.Zero();

			// The sum of cross products of neighbouring points, closed by the last-to-first pair
			// below, is twice the area-weighted normal of the polygon.
			for (int i = 0; i < points.Length - 1; i++)
				result += points[i].Cross(points[i + 1]);

			result += points[points.Length - 1].Cross(points.First());

			return result;
		}

		/// <summary>
		/// Gets the tube axis or the normal of the surface spanned by the
		/// points.
		/// </summary>
		/// <returns>The tube axis or the face normal.</returns>
		private Vector3 GetMainDirection(Vector3[] points)
		{
			if (!points.Any())
				return new Vector3(0, 0, 1);

			// Two points span no surface, so a normal is built from the edge and one of two fixed
			// helper vectors, choosing the one that gives the longer cross product.
			if (points.Length == 2)
			{
				Vector3 a = new Vector3(0, 1, -1);
				Vector3 b = new Vector3(0, 1, 1);

				Vector3 edge1 = points[0] - points[1];
				Vector3 normal1 = edge1.Cross(a);
				Vector3 normal2 = edge1.Cross(b);

				if (normal1.SqrMagnitude > normal2.SqrMagnitude)
					return normal1.Normalized();
				return normal2.Normalized();
			}

			Vector3 result = this.GetFaceNormal(points);

			// A zero normal means the points are collinear or cancel out, so the last point is
			// dropped and the search repeats.
			if (result.SqrMagnitude > 0)
				return result;

			// Each call removes one point; for a single point the face normal is the zero vector,
			// so an empty array is reached and the z axis is returned.
			return this.GetMainDirection(this.WithoutLast(points));
		}

		#endregion
	}
}
