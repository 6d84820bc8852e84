#region Using

using System;
using Core;
using Persistence;

#endregion

namespace Geometry
{
	/// <summary>
	/// Represents a coordinate system that is shifted by a translation.
	/// </summary>
	public class Position : ICoordinateNode, IVectorMapper, IPersistable, ISaveable, IBinaryPersistable,
		IDescribable
	{
		#region Fields

		/// <summary>
		/// The translation of the coordinate system.
		/// </summary>
		private Translation translation;

		/// <summary>
		/// Raised when the held translation reports a modification.
		/// </summary>
		private Action updated;

		/// <summary>
		/// The identifiable.
		/// </summary>
		private readonly Identifier id = new Identifier();

		#endregion

		#region Constructor

		/// <summary>
		/// Creates a new position at the origin.
		/// </summary>
		public Position()
		{
			this.translation = new Translation(new Vector3(0, 0, 0));
			// Subscribing once here keeps the event in step with the translation's own changes.
			this.translation.Modified += this.OnValueModified;
		}

		/// <summary>
		/// Creates a new position with a copy of the given translation.
		/// </summary>
		/// <param name="translation">The translation.</param>
		public Position(Translation translation)
		{
			// A copy is made, so changes to the caller's translation do not move this position.
			this.translation = new Translation((ITransform) translation);
			this.translation.Modified += this.OnValueModified;
		}

		#endregion

		#region Events

		/// <summary>
		/// Occurs when the translation changes.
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
		/// Copies the given translation into the current one.
		/// </summary>
		/// <param name="translation">The translation to copy.</param>
		public void SetValue(Translation translation)
		{
			// Copies into the existing instance rather than replacing it, so the subscription from
			// the constructor stays in place.
			this.translation.CopyFrom(translation);
		}

		/// <summary>
		/// Maps a vector backwards through the translation.
		/// </summary>
		/// <param name="vector">The vector to transform.</param>
		/// <returns>The transformed vector.</returns>
		public Vector3 Reverse(Vector3 vector)
		{
			return this.translation.MapBackward(vector);
		}

		/// <summary>
		/// Maps a vector forwards through the translation.
		/// </summary>
		/// <param name="vector">The vector to transform.</param>
		/// <returns>The transformed vector.</returns>
		public Vector3 Forward(Vector3 vector)
		{
			return this.translation.MapForward(vector);
		}

		private void RaiseUpdated()
		{
			// The handler is read into a local once so that it cannot become null between the
			// check and the call.
			Action handler = this.updated;

			if (handler != null)
				handler();
		}

		/// <summary>
		/// Handles the modified event of the translation.
		/// </summary>
		private void OnValueModified()
		{
			this.RaiseUpdated();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the translation of the coordinate system.
		/// </summary>
		public Translation Value { get { return this.translation; } }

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

			public const string TypeName = "BRASATRA.Geometry.Position";

			public const string ValueName = "Position";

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

		/// <summary>
		/// Must match Registration.TypeName, which the registry uses to find the factory.
		/// </summary>
		public string Label { get { return "BRASATRA.Geometry.Position"; } }

		public SchemaVersion Metadata
		{
			get
			{
				return Registration.Version;
			}
		}

		public void Push(DataWriter data, PropertyName name, IReadContext context)
		{
			// Replaces the translation with the loaded one and moves the subscription to it, so
			// later changes of the loaded value raise Updated.
			this.translation.Modified -= this.OnValueModified;
			this.translation = (Translation) ObjectRegistry.LoadDictionary(data, name + "Position", context);
			this.translation.Modified += this.OnValueModified;
		}

		public void Read(DataWriter data, PropertyName name, DataReader context)
		{
			// Only the translation is saved; the identifier and subscribers are not.
			ObjectRegistry.SaveObject((IDescribable) this.translation, data, name + "Position", context);
		}

		private static IPersistable Create()
		{
			return new Position();
		}

		internal static void RegisterType()
		{
			ObjectRegistry.RegisterCreator(Registration.TypeName, Registration.Version, new ObjectFactory(Create));
		}

		#endregion
	}
}
