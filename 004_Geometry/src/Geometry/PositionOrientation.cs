#region Using

using System;
using Core;
using Persistence;

#endregion

namespace Geometry
{
	/// <summary>
	/// Represents a coordinate system made of a translation and a rotation.
	/// </summary>
	public class PositionOrientation : ITransformNode, ITransformPair, IVectorMapper, ICoordinateNode,
		IPersistable, ISaveable, IBinaryPersistable, IDescribable
	{
		#region Fields

		/// <summary>
		/// The translation part.
		/// </summary>
		private IMutableTransform translation;

		/// <summary>
		/// The rotation part.
		/// </summary>
		private IMutableFrame rotation;

		/// <summary>
		/// Raised when either the translation or the rotation reports a modification.
		/// </summary>
		private Action updated;

		/// <summary>
		/// The identifiable.
		/// </summary>
		private readonly Identifier id = new Identifier();

		#endregion

		#region Constructor

		/// <summary>
		/// Creates a new coordinate system without translation and rotation.
		/// </summary>
		public PositionOrientation()
		{
			this.Forward2 = new Translation();
			this.Inverse = new Rotation();
			// Both parts must exist before subscribing, so this stays after the assignments.
			this.SubscribeToParts();
		}

		/// <summary>
		/// Creates a new coordinate system from a rotation and a translation.
		/// </summary>
		/// <param name="frame">The rotation.</param>
		/// <param name="transform">The translation.</param>
		public PositionOrientation(IFrame frame, ITransform transform)
		{
			// Both parts are new copies, so later changes to the given frame or transform do not
			// affect this system.
			this.Forward2 = new Translation(transform);
			this.Inverse = new Rotation(frame);
			this.SubscribeToParts();
		}

		/// <summary>
		/// Creates a new coordinate system as a copy of the given pair.
		/// </summary>
		/// <param name="pair">The pair to copy.</param>
		public PositionOrientation(ITransformPair pair)
			: this(pair.Inverse, pair.Forward2)
		{ }

		#endregion

		#region Events

		/// <summary>
		/// Occurs when the translation or the rotation changes.
		/// </summary>
		public event Action Updated
		{
			add
			{
				Action original;
				Action comparand;

				original = this.updated;

				do
				{
					comparand = original;
					var newValue =
						(Action) Delegate.Combine(comparand, value);
					original = System
						.Threading.Interlocked.CompareExchange(ref updated,
							newValue, comparand);
				} while (original != comparand);
			}
			remove
			{
				Action original;
				Action comparand;

				original = this.updated;

				do
				{
					comparand = original;
					var newValue =
						(Action) Delegate.Remove(comparand, value);
					original = System
						.Threading.Interlocked.CompareExchange(ref updated,
							newValue, comparand);
				} while (original != comparand);
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Copies the given translation unless all of its values are zero.
		/// </summary>
		/// <param name="transform">The translation.</param>
		public void ApplyTranslation(IMutableTransform transform)
		{
			// A transform whose three checked values are all zero leaves the current translation
			// unchanged.
			if (transform.ScaleX != 0 || transform.ScaleY != 0 || transform.ShearX != 0)
				this.Forward2.CopyFrom(transform);
		}

		/// <summary>
		/// Copies the given rotation unless its angle is zero.
		/// </summary>
		/// <param name="frame">The rotation.</param>
		public void ApplyRotation(IMutableFrame frame)
		{
			// A zero angle leaves the current rotation unchanged instead of resetting it.
			if (frame.Angle != 0)
				this.Inverse.CopyFrom(frame);
		}

		/// <summary>
		/// Maps a vector backwards, first through the translation and then
		/// through the rotation.
		/// </summary>
		/// <param name="vector">The vector to transform.</param>
		/// <returns>The transformed vector.</returns>
		public Vector3 Reverse(Vector3 vector)
		{
			// Backward mapping undoes translation before rotation, the reverse of the forward
			// order, so Reverse undoes Forward.
			vector = ((IVectorTransform) this.Forward2).MapBackward(vector);
			return ((IVectorTransform) this.Inverse).MapBackward(vector);
		}

		/// <summary>
		/// Maps a vector forwards, first through the rotation and then
		/// through the translation.
		/// </summary>
		/// <param name="vector">The vector to transform.</param>
		/// <returns>The transformed vector.</returns>
		public Vector3 Forward(Vector3 vector)
		{
			// Rotation is applied first and translation second.
			vector = ((IVectorTransform) this.Inverse).MapForward(vector);
			return ((IVectorTransform) this.Forward2).MapForward(vector);
		}

		private void SubscribeToParts()
		{
			((IVectorTransform) this.Forward2).Modified += this.OnPartModified;
			((IVectorTransform) this.Inverse).Modified += this.OnPartModified;
		}

		/// <summary>
		/// Handles the modified events of the translation and the rotation.
		/// </summary>
		private void OnPartModified()
		{
			// Unlike Position, this raises through the shared notifier.
			Notifier.SafeInvoke(this.updated);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the translation part.
		/// </summary>
		public IMutableTransform Forward2
		{
			get { return this.translation; }
			// The setters are private so that only construction and loading can swap a part; other
			// changes go through CopyFrom.
			private set { this.translation = value; }
		}

		/// <summary>
		/// Gets the rotation part.
		/// </summary>
		public IMutableFrame Inverse
		{
			get { return this.rotation; }
			private set { this.rotation = value; }
		}

		IFrame ITransformPair.Inverse
		{
			// Explicit implementations expose the mutable parts under the read-only pair
			// interface.
			get { return this.Inverse; }
		}

		ITransform ITransformPair.Forward2
		{
			get { return this.Forward2; }
		}

		/// <summary>
		/// Gets the identifiable.
		/// </summary>
		public Identifier Id { get { return this.id; } }

		#endregion

		#region Serialization

		/// <summary>
		/// The names of elements and attributes.
		/// </summary>
		private static class Registration
		{
			#region Constants

			public const string TypeName = "BRASATRA.Geometry.PositionOrientation";

			public const string TranslationName = "Translation";

			public const string RotationName = "Rotation";

			#endregion

			#region Versions

			/// <summary>
			/// The current version (1.0).
			/// </summary>
			private static readonly SchemaVersion CurrentVersion = new SchemaVersion(1, 0);

			#endregion

			#region Public properties

			/// <summary>
			/// Gets the current version.
			/// </summary>
			public static SchemaVersion Version { get { return CurrentVersion; } }

			#endregion
		}

		public string Label { get { return "BRASATRA.Geometry.PositionOrientation"; } }

		public SchemaVersion Metadata
		{
			get
			{
				return Registration.Version;
			}
		}

		public void Push(DataWriter data, PropertyName name, IReadContext context)
		{
			// Loading replaces both parts and subscribes to the new objects, so their later
			// changes raise Updated.
			((IVectorTransform) this.Forward2).Modified -= this.OnPartModified;
			((IVectorTransform) this.Inverse).Modified -= this.OnPartModified;
			this.Forward2 = (Translation) ObjectRegistry.LoadDictionary(data, name + "Translation", context);
			this.Inverse = (Rotation) ObjectRegistry.LoadDictionary(data, name + "Rotation", context);
			this.SubscribeToParts();
		}

		public void Read(DataWriter data, PropertyName name, DataReader context)
		{
			// Translation is written before rotation; ReadFrom reads the same keys by name.
			ObjectRegistry.SaveObject((IDescribable) this.Forward2, data, name + "Translation", context);
			ObjectRegistry.SaveObject((IDescribable) this.Inverse, data, name + "Rotation", context);
		}

		private static IPersistable Create()
		{
			return new PositionOrientation();
		}

		internal static void RegisterType()
		{
			ObjectRegistry.RegisterCreator(Registration.TypeName, Registration.Version, new ObjectFactory(Create));
		}

		#endregion
	}
}
