#region Using

using Core;

#endregion

namespace Geometry
{
	/// <summary>
	/// Provides a representation of a triangle.
	/// </summary>
	public class Triangle
	{
		#region Fields

		/// <summary>
		/// The vertices of the triangle.
		/// </summary>
		private readonly Vector3[] vertices;

		/// <summary>
		/// The normal of the triangle.
		/// </summary>
		private readonly Vector3 normal;

		#endregion

		#region Constructor

		/// <summary>
		/// Creates a new triangle.
		/// </summary>
		/// <param name="vertices">The vertices of the triangle.</param>
		/// <param name="normal">The normal of the triangle.</param>
		public Triangle(Vector3[] vertices, Vector3 normal)
		{
			// The array is kept as given, not copied, so later changes by the caller show through
			// Vertices.
			this.vertices = vertices;
			// The normal is kept as given and is not checked against the vertices.
			this.normal = normal;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the vertices of the triangle.
		/// </summary>
		public Vector3[] Vertices { get { return this.vertices; } }

		/// <summary>
		/// Gets the normal of the triangle.
		/// </summary>
		public Vector3 Normal { get { return this.normal; } }

		#endregion
	}
}
