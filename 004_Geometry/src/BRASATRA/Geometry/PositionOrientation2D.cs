/*
 * Combines a rotation and a translation into one 2D transform. Backward rotates a point and then
 * translates it into the original coordinates, and Forward undoes those two steps in reverse
 * order. Each instance owns private copies of its two parts, and the constructors subscribe to the
 * parts' Invalidated events, so any invalidation of a part is passed on as Changed. The Rotation
 * and Translation properties hand out the live parts, so changes made through them alter this
 * transform.
 */
using System;
using S4.Core;
using S4.LoadSave;

namespace BRASATRA.Geometry
{
	public class PositionOrientation2D : IPointMapper, IGeometryObject
	{
		private Translation2D translation;
		private Rotation2D rotation;
		private event Action changed; // for signaling that the value has changed
		private readonly Identity id = new Identity();

		public PositionOrientation2D()
		{
			translation = new Translation2D();
			rotation = new Rotation2D();
			SubscribeToParts();
		}

		public PositionOrientation2D(Rotation2D rotation, Translation2D translation)
		{
			// Copies both parts so the caller's objects are never shared, then subscribes to the
			// copies.
			this.translation = new Translation2D(translation);
			this.rotation = new Rotation2D(rotation);
			SubscribeToParts();
		}

		public PositionOrientation2D(PositionOrientation2D other)
		{
			translation = new Translation2D(other.translation);
			rotation = new Rotation2D(other.rotation);
			SubscribeToParts();
		}

		public event Action Changed
		{
			add => changed += value;
			remove => changed -= value;
		}

		// Returns a point in the shifted coordinates
		public Point2D Forward(Point2D point) { point = translation.Backward(point); return rotation.Backward(point); }

		// Returns a vector to the point in the original coordinates
		public Point2D Backward(Point2D point) { point = rotation.Forward(point); return translation.Forward(point); }

		//---------------------------------------------------------------

		public Rotation2D Rotation => rotation;

		public Translation2D Translation => translation;
		
		/// <summary>
		/// Deep copy through the copying constructor, so the clone's parts and subscriptions are
		/// independent.
		/// </summary>
		public PositionOrientation2D Clone()
		{
			return new PositionOrientation2D(this);
		}

		// Combines two successive transformations
		public static PositionOrientation2D Combine(PositionOrientation2D first, PositionOrientation2D second)
		{
			// The rotations multiply, and second's offset is rotated by first's rotation before
			// first's offset is added. For example, if first rotates by 90° with offset (1,0) and
			// second has offset (2,0), the result has offset (1,0) + (0,2) = (1,2).
			return new PositionOrientation2D(
				Rotation2D.Combine(first.Rotation, second.Rotation), 
				new Translation2D(first.Translation.Offset + first.Rotation.Forward(second.Translation.Offset))
			);
		}

		//---------------------------------------------------------------

		public void ApplyTranslation(Translation2D value)
		{
			// Changes the owned translation in place; Changed follows only through the
			// translation's Invalidated event.
			translation.Add(value);
		}

		public void ApplyRotation(Rotation2D value)
		{
			// Compose multiplies the given rotor onto the current one and raises Invalidated,
			// which reaches Changed through OnPartChanged.
			rotation.Compose(value);
		}
		
		/// <summary>
		/// Must run after both fields are assigned, because it subscribes to whichever objects the
		/// fields hold at that moment.
		/// </summary>
		private void SubscribeToParts()
		{
			translation.Invalidated += OnPartChanged;
			rotation.Invalidated += OnPartChanged;
		}

		private void OnPartChanged()
		{
			RaiseChanged();
		}
		
		private void RaiseChanged() // for signaling that the value has changed
		{
			changed?.Invoke();
		}

		#region IGeometryObject

		public Identity Id => id;

		public string TypeName => 
			"S4.Geometry.PositionOrientation2D";

		public TypeDescriptor TypeDescriptor => PositionOrientationNames.Descriptor;

		public void LoadFrom(IPropertyStore store, KeyPrefix prefix, ReadOptions options)
		{
			// Each part is read under its own key suffix, the same suffixes SaveTo writes.
			translation.Invalidated -= OnPartChanged;
			rotation.Invalidated -= OnPartChanged;
			translation = (Translation2D)TypeRegistry.Load(store, prefix + PositionOrientationNames.TranslationKey, options);
			rotation = (Rotation2D)TypeRegistry.Load(store, prefix + PositionOrientationNames.RotationKey, options);
			SubscribeToParts();
		}

		public void SaveTo(IPropertyStore store, KeyPrefix prefix, WriteOptions options)
		{
			TypeRegistry.Save(translation, store, prefix + PositionOrientationNames.TranslationKey, options);
			TypeRegistry.Save(rotation, store, prefix + PositionOrientationNames.RotationKey, options);
		}

		#endregion

		#region static stuff

		private static IGeometryObject Create()
		{
			return new PositionOrientation2D();
		}

		internal static void RegisterType()
		{
			TypeRegistry.Register(PositionOrientationNames.TypeName, PositionOrientationNames.Descriptor, Create);
		}

		private static class PositionOrientationNames
		{
			public const string TypeName = "S4.Geometry.PositionOrientation2D";
			public const string TranslationKey = "Translation2D";
			public const string RotationKey = "Rotation2D";

			public static TypeDescriptor Descriptor => descriptor;

			private static readonly TypeDescriptor descriptor = new TypeDescriptor(1, 0);
		}

		#endregion
	}
}
