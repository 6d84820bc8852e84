#region Using

using Core;

#endregion

namespace Geometry
{
	/// <summary>
	/// Describes a hit of a ray.
	/// </summary>
	public class RayHit
	{
		#region Fields

		/// <summary>
		/// The point of the hit.
		/// </summary>
		private readonly Vector3 point;

		/// <summary>
		/// The distance of the hit.
		/// </summary>
		private readonly double distance;

		/// <summary>
		/// The flag of the hit.
		/// </summary>
		private readonly bool flag;

		#endregion

		#region Constructor

		/// <summary>
		/// Creates a new hit.
		/// </summary>
		/// <param name="point">The point of the hit.</param>
		/// <param name="distance">The distance of the hit.</param>
		/// <param name="flag">The flag of the hit.</param>
		public RayHit(Vector3 point, double distance, bool flag)
		{
			// A hit is immutable once created.
			this.point = point;
			// Distance is stored as given; nothing here checks it against the point.
			this.distance = distance;
			this.flag = flag;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the point of the hit.
		/// </summary>
		public Vector3 Point { get { return this.point; } }

		/// <summary>
		/// Gets the distance of the hit.
		/// </summary>
		public double Distance { get { return this.distance; } }

		/// <summary>
		/// Gets the flag of the hit.
		/// </summary>
		public bool Flag { get { return this.flag; } }

		#endregion
	}
}
