/*
 * Stores a 2D rotation as a unit complex number. Forward multiplies a point, taken as x + iy, by
 * that number, and Backward multiplies by its conjugate, which undoes the rotation when the
 * magnitude is 1. The Angle setter and Compose change the rotor in place and raise Invalidated,
 * which owning transforms listen to. Loading sets the rotor directly without raising the event.
 */
using System;
using System.Numerics;
using S4.Core;

namespace BRASATRA.Geometry
{
	public class Rotation2D : IInvalidatable, IGeometryObject
	{
		private System.Numerics.Complex rotor;
		private event Action invalidated; // for signaling that the value has changed
		private readonly Identity id = new Identity();

		/// <summary>
		/// Takes a raw rotor; Conjugate and Combine use it to build results without going through
		/// an angle.
		/// </summary>
		private Rotation2D(System.Numerics.Complex value)
		{
			rotor = value;
		}
		
		public Rotation2D(Rotation2D other)
		{
			rotor = other.rotor;
		}

		public Rotation2D()
		{
			// 1 + 0i is the identity rotation, with angle 0.
			rotor = new System.Numerics.Complex(1, 0);
		}
		
		public Rotation2D(double angle)
		{
			rotor = System.Numerics.Complex.FromPolarCoordinates(1, angle);
		}
		
		public double Angle
		{
			// Phase lies in (-π, π], so setting 3π/2 reads back as -π/2.
			get => rotor.Phase;
			set
			{
				// Equal phases skip the update and the event, but an equivalent angle outside the
				// range, such as 2π when the phase is 0, still rebuilds the rotor and raises
				// Invalidated.
				if (rotor.Phase != value)
				{
					rotor = System.Numerics.Complex.FromPolarCoordinates(1, value);
					RaiseInvalidated();
				}
			}
		}

		#region IGeometryObject

		public Identity Id => id;

		public string TypeName => 
			"S4.Geometry.Rotation2D";

		public TypeDescriptor TypeDescriptor => RotationNames.Descriptor;

		public void LoadFrom(IPropertyStore store, KeyPrefix prefix, ReadOptions options)
		{
			// Each part is read under its own key; the pair is used as stored, without
			// renormalizing, and a pair with neither part loads as the identity.
			store.ReadDouble(prefix + RotationNames.RealKey, out var real, 0);
			store.ReadDouble(prefix + RotationNames.ImaginaryKey, out var imag, 0);
			if (real == 0 && imag == 0) real = 1;
			rotor = new System.Numerics.Complex(real, imag);
		}

		public void SaveTo(IPropertyStore store, KeyPrefix prefix, WriteOptions options)
		{
			store.WriteDouble(prefix + RotationNames.RealKey, rotor.Real);
			store.WriteDouble(prefix + RotationNames.ImaginaryKey, rotor.Imaginary);
		}

		#endregion

		#region static stuff

		private static IGeometryObject Create()
		{
			return new Rotation2D();
		}

		internal static void RegisterType()
		{
			TypeRegistry.Register(RotationNames.TypeName, RotationNames.Descriptor, Create);
		}

		private static class RotationNames
		{
			public const string TypeName = "S4.Geometry.Rotation2D";
			public const string RealKey = "RotationReal";
			public const string ImaginaryKey = "RotationImag";

			public static TypeDescriptor Descriptor => descriptor;

			private static readonly TypeDescriptor descriptor = new TypeDescriptor(1, 0);
		}
		
		#endregion

		#region event things

		public event Action Invalidated // for signaling that the value has changed
		{
			add => invalidated += value;
			remove => invalidated -= value;
		}

		#endregion

		// Yields an xy vector in original space from one in transformed space
		public Point2D Forward(Point2D point)
		{
			// For example, with a 90° rotor of i, the point (1,0) becomes i, which is (0,1).
			var toPolar = new System.Numerics.Complex(point[0], point[1]);
			toPolar *= rotor;
			return new Point2D(toPolar.Real, toPolar.Imaginary);
		}

		// Yields an xy vector in transformed space from one in the original space
		public Point2D Backward(Point2D point)
		{
			var toPolar = new System.Numerics.Complex(point[0], point[1]);
			toPolar *= System.Numerics.Complex.Conjugate(rotor);
			return new Point2D(toPolar.Real, toPolar.Imaginary);
		}
		
		// Returns the inverse rotation
		public Rotation2D Conjugate()
		{
			// Conjugating negates the angle, so 30° becomes -30°.
			return new Rotation2D(System.Numerics.Complex.Conjugate(this.rotor));
		}

		public static Rotation2D Combine(Rotation2D first, Rotation2D second)
		{
			// Complex multiplication adds the angles, so 30° combined with 45° gives 75°; in 2D
			// the order of the arguments does not change the result.
			return new Rotation2D(Complex.Multiply(second.rotor, first.rotor));
		}

		public void Compose(Rotation2D other)
		{
			// Same angle addition as Combine, but in place and followed by Invalidated.
			this.rotor = Complex.Multiply(other.rotor, this.rotor);
			RaiseInvalidated();
		}

		// Signal others
		private void RaiseInvalidated()
		{
			invalidated?.Invoke();
		}
	}
}
