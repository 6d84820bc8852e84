#region Using

using System;
using Core;

#endregion

namespace Geometry
{
	/// <summary>
	/// Converts between euler angles and rotations.
	/// </summary>
	public static class EulerConversions
	{
		#region Private static fields

		/// <summary>
		/// These fixed axes set the axis convention of FromEulerAngles and must stay matched with
		/// ToEulerAngles.
		/// </summary>
		private static readonly Vector3 NegativeY = new Vector3(0.0, -1.0, 0.0);
		private static readonly Vector3 NegativeX = new Vector3(-1.0, 0.0, 0.0);
		private static readonly Vector3 PositiveZ = new Vector3(0.0, 0.0, 1.0);

		#endregion

		#region Private utilities

		/// <summary>
		/// Combines three rotations about the given axes into one rotation.
		/// </summary>
		/// <param name="width">Is the angle about the axis x.</param>
		/// <param name="height">Is the angle about the axis y.</param>
		/// <param name="depth">Is the angle about the axis z.</param>
		/// <returns>The combined rotation.</returns>
		internal static IMutableFrame FromAxes(
			double width, double height, double depth,
			Vector3 x, Vector3 y, Vector3 z)
		{
			Rotation rotateZ = new Rotation(z, depth);
			Rotation rotateY = new Rotation(y, height);
			Rotation rotateX = new Rotation(x, width);

			// The z rotation comes first, then y, then x, so swapping this order changes the
			// angles that come out.
			return Rotation.Multiply(Rotation.Multiply(rotateZ, rotateY), rotateX);
		}

		#endregion

		#region Utilities

		/// <summary>
		/// Creates a rotation from three euler angles.
		/// </summary>
		/// <param name="x">The first angle.</param>
		/// <param name="y">The second angle.</param>
		/// <param name="z">The third angle.</param>
		/// <returns>The rotation.</returns>
		public static IMutableFrame FromEulerAngles(double x, double y, double z)
		{
			// The first angle turns about +Z, the second about -X and the third about -Y.
			return FromAxes(x, y, z, PositiveZ, NegativeX, NegativeY);
		}

		/// <summary>
		/// Deduces the three euler angles from a rotation.
		/// </summary>
		/// <param name="rotation">The rotation.</param>
		public static System.Tuple<double, double, double> ToEulerAngles(
			IMutableFrame rotation)
		{
			double x, y, z;

			double qw = rotation.Matrix.Real;
			double qx = rotation.Matrix.Imaginary[0];
			double qy = rotation.Matrix.Imaginary[1];
			double qz = rotation.Matrix.Imaginary[2];

			double r11 = 1 - 2 * (qy * qy + qz * qz);
			// Each matrix entry is clamped to [-1, 1] so that rounding cannot push Asin or Atan2
			// outside their range.
			r11 = Math.Min(1, Math.Max(-1, r11));
			double r12 = 2 * (qx * qy - qw * qz);
			r12 = Math.Min(1, Math.Max(-1, r12));
			double r21 = 2 * (qw * qz + qx * qy);
			r21 = Math.Min(1, Math.Max(-1, r21));
			double r22 = 1 - 2 * (qx * qx + qz * qz);
			r22 = Math.Min(1, Math.Max(-1, r22));
			double r31 = 2 * (-qw * qy + qx * qz);
			r31 = Math.Min(1, Math.Max(-1, r31));
			double r32 = 2 * (qw * qx + qy * qz);
			r32 = Math.Min(1, Math.Max(-1, r32));
			double r33 = 1 - 2 * (qx * qx + qy * qy);
			r33 = Math.Min(1, Math.Max(-1, r33));

			// Asin gives y in [-pi/2, pi/2].
			y = Math.Asin(-r32);

			// Near plus or minus 90 degrees two of the angles describe the same turn, so z is
			// fixed at 0 and x takes the whole turn.
			if ((Math.Abs(y - Math.PI / 2.0) < 0.0000001) ||
				(Math.Abs(y + Math.PI / 2.0) < 0.0000001))
			{
				z = 0;
				x = Math.Atan2(r21, r11);
			}
			else
			{
				z = Math.Atan2(r31, r33);
				x = Math.Atan2(-r12, r22);
			}

			return new System.Tuple<double, double, double>(x, y, z);
		}

		#endregion
	}
}
