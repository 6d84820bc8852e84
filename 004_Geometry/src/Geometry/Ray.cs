#region Using

using Core;

#endregion

namespace Geometry
{
	/// <summary>
	/// Provides a representation of a ray.
	/// </summary>
	public class Ray
	{
		#region Fields

		/// <summary>
		/// The origin of the ray.
		/// </summary>
		private readonly Vector3 origin;

		/// <summary>
		/// The direction of the ray.
		/// </summary>
		private readonly Vector3 direction;

		#endregion

		#region Constructor

		/// <summary>
		/// Creates a new ray.
		/// </summary>
		/// <param name="origin">The origin of the ray.</param>
		/// <param name="direction">The direction of the ray.</param>
		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the origin of the ray.
		/// </summary>
		public Vector3 Origin { get { return this.origin; } }

		/// <summary>
		/// Gets the direction of the ray.
		/// </summary>
		public Vector3 Direction { get { return this.direction; } }

		#endregion
	}
}
