/*
 * Converts between three angles and a Rotation. FromEulerAngles turns roll about (0,0,1), pitch
 * about (-1,0,0) and yaw about (0,-1,0) into rotations and multiplies them as yaw, pitch, roll.
 * ToEulerAngles reads the w, x, y, z parts from the orientation's bounds, builds rotation-matrix
 * entries, and extracts the angles with asin and atan2.
 */
using System;

public static class EulerAngles {

	private const double Lim = 1e-7;

	static readonly Point3D _xAxis = new Point3D(0.0, -1.0, 0.0);
	static readonly Point3D _yAxis = new Point3D(-1.0, 0.0, 0.0);
	static readonly Point3D _zAxis = new Point3D(0.0, 0.0, 1.0);

	public static IMutableHandle FromEulerAngles(double roll, double pitch, double yaw){

		return ComposeRotation(roll, pitch, yaw, _zAxis, _yAxis, _xAxis);
	}

	internal static IMutableHandle ComposeRotation(double roll, double pitch, double yaw, Point3D xAxis, Point3D yAxis, Point3D zAxis)
	{
		Rotation yawRotation = new Rotation(zAxis, yaw);
		Rotation pitchRotation = new Rotation(yAxis, pitch);
		Rotation rollRotation = new Rotation(xAxis, roll);
		return Rotation.Multiply(Rotation.Multiply(yawRotation, pitchRotation), rollRotation);
	}

	public static Tuple<double, double, double> ToEulerAngles(IMutableHandle orientation)
	{
		double x, y, z;
		double w = ((IControlPoint)orientation).Bounds.W;
		double qx = ((IControlPoint)orientation).Bounds.Xyz[0];
		double qy = ((IControlPoint)orientation).Bounds.Xyz[1];
		double qz = ((IControlPoint)orientation).Bounds.Xyz[2];
		double m00 = 1.0 - 2.0 * (qy * qy + qz * qz);
		// Each entry is clamped to [-1,1] so that rounding on a slightly non-unit quaternion
		// cannot push the Asin argument out of its domain and produce NaN.
		m00 = Math.Min(1.0, Math.Max(-1.0, m00));
		double m01 = 2.0 * (qx * qy - w * qz);
		m01 = Math.Min(1.0, Math.Max(-1.0, m01));
		double m10 = 2.0 * (w * qz + qx * qy);
		m10 = Math.Min(1.0, Math.Max(-1.0, m10));
		double m11 = 1.0 - 2.0 * (qx * qx + qz * qz);
		m11 = Math.Min(1.0, Math.Max(-1.0, m11));
		double m20 = 2.0 * (-w * qy + qx * qz);
		m20 = Math.Min(1.0, Math.Max(-1.0, m20));
		double m21 = 2.0 * (w * qx + qy * qz);
		m21 = Math.Min(1.0, Math.Max(-1.0, m21));
		double m22 = 1.0 - 2.0 * (qx * qx + qy * qy);
		m22 = Math.Min(1.0, Math.Max(-1.0, m22));
		y = Math.Asin(-m21);
		// When the middle angle is within 1e-7 of ±π/2, the other two angles cannot be separated.
		// The third value is then fixed at 0 and the first is taken from m10 and m00 alone.
		if (Math.Abs(y - Math.PI / 2) < Lim || Math.Abs(y + Math.PI / 2) < Lim) {
			z = 0.0;
			x = Math.Atan2(m10, m00);
		}
		else {
			z = Math.Atan2(m20, m22);
			x = Math.Atan2(-m01, m11);
		}
		return new Tuple<double, double, double>(x, y, z);
	}
}
