/*
 * Wraps one owned rotation as a point mapper: Forward applies the inverse rotation and Backward
 * applies the rotation itself. SetRotation does not replace the stored rotation; it composes the
 * given rotation onto it and then raises Changed. LoadFrom goes through SetRotation, so the loaded
 * value is combined with whatever rotation the instance already holds.
 */
using System;
using S4.Core;
using S4.LoadSave;

namespace BRASATRA.Geometry
{
	public class OrientationOnly : IPointMapper, IGeometryObject
	{
		private readonly Rotation2D rotation;
		private event Action changed; // for signaling that the value has changed
		private readonly Identity id = new Identity();

		public OrientationOnly()
		{
			rotation = new Rotation2D();
		}

		public OrientationOnly(Rotation2D value)
		{
			rotation = new Rotation2D(value);
		}

		public event Action Changed
		{
			add => changed += value;
			remove => changed -= value;
		}

		// Returns a point in the rotated coordinates
		public Point2D Forward(Point2D point) => 
			rotation.Backward(point);

		// Returns a vector to the point in the original coordinates
		public Point2D Backward(Point2D point) => 
			rotation.Forward(point);

		//---------------------------------------------------------------

		public Rotation2D Rotation => rotation;

		public void SetRotation(Rotation2D value)
		{
			// The angles add. A current 45° with a value of 30° gives 75°, and a fresh instance at
			// 0° ends up exactly at the given value.
			rotation.Compose(value);
			RaiseChanged();
		}
		
		private void RaiseChanged() // for signaling that the value has changed
		{
			changed?.Invoke();
		}

		#region IGeometryObject

		public Identity Id => id;

		/// <summary>
		/// Must stay equal to OrientationNames.TypeName, the name used for registration.
		/// </summary>
		public string TypeName => 
			"S4.Geometry.Orientation2D";

		public TypeDescriptor TypeDescriptor => OrientationNames.Descriptor;

		public void LoadFrom(IPropertyStore store, KeyPrefix prefix, ReadOptions options)
		{
			var value = (Rotation2D)TypeRegistry.Load(store, prefix + OrientationNames.RotationKey, options);
			// Instances made by Create start at the identity rotation, so composing leaves exactly
			// the stored angle.
			SetRotation(value);
		}

		public void SaveTo(IPropertyStore store, KeyPrefix prefix, WriteOptions options)
		{
			// Writes under the same key suffix that LoadFrom reads.
			rotation.SaveTo(store, prefix + OrientationNames.RotationKey, options);
		}

		#endregion

		#region static stuff

		private static IGeometryObject Create()
		{
			return new OrientationOnly();
		}

		internal static void RegisterType()
		{
			TypeRegistry.Register(OrientationNames.TypeName, OrientationNames.Descriptor, Create);
		}

		private static class OrientationNames
		{
			public const string TypeName = "S4.Geometry.Orientation2D";
			public const string RotationKey = "Rotation";

			public static TypeDescriptor Descriptor => descriptor;

			private static readonly TypeDescriptor descriptor = new TypeDescriptor(1, 0);
		}

		#endregion
	}
}
