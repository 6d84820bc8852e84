/*
 * Represents a pure translation as a point mapper: Forward subtracts the offset and Backward adds
 * it. The default constructor subscribes to the translation's Invalidated event and passes it on
 * as Changed. Saving and loading are not supported.
 */
using System;
using S4.Core;

namespace BRASATRA.Geometry
{
	internal class Position2D : IPointMapper, IGeometryObject
	{
		private readonly Translation2D translation;
		private event Action changed; // for signaling that the value has changed
		private const string PositionTypeName = "S4.Geometry.Position2D";
		private static readonly TypeDescriptor descriptor = new TypeDescriptor(1, 0);
		private readonly Identity id = new Identity();

		public Position2D()
		{
			translation = new Translation2D();
			// This subscription is what links changes made through ApplyTranslation or the
			// Translation property to Changed.
			translation.Invalidated += OnTranslationChanged;
		}

		public Position2D(Translation2D value)
		{
			// Copies the given translation so the caller's object isn't shared.
			translation = new Translation2D(value);
			translation.Invalidated += OnTranslationChanged;
		}

		public Translation2D Translation => translation;

		public event Action Changed
		{
			add => changed += value;
			remove => changed -= value;
		}

		public void ApplyTranslation(Translation2D value)
		{
			translation.Add(value);
		}
		
		// Returns a point in the shifted coordinates
		public Point2D Forward(Point2D point)
		{
			// Works on the local copy of the argument, which is then returned shifted.
			translation.Subtract(ref point);
			return point;
		}

		// Returns a vector to the point in the original coordinates
		public Point2D Backward(Point2D point)
		{
			translation.Add(ref point);
			return point;
		}

		#region IGeometryObject

		public Identity Id => id;

		public string TypeName => PositionTypeName;

		public TypeDescriptor TypeDescriptor => descriptor;

		public void LoadFrom(IPropertyStore store, KeyPrefix prefix, ReadOptions options)
		{
			// Both persistence methods always throw NotSupportedException.
			throw new NotSupportedException();
		}

		public void SaveTo(IPropertyStore store, KeyPrefix prefix, WriteOptions options)
		{
			throw new NotSupportedException();
		}

		#endregion

		private void OnTranslationChanged() // for noticing when the translation has changed
		{
			RaiseChanged();
		}

		private void RaiseChanged() // for signaling that the position has changed
		{
			changed?.Invoke();
		}
	}
}
