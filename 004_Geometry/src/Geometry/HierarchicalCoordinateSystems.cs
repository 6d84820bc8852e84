#region Using

using System;
using System.ComponentModel.Composition;
using System.Linq;
using Core;
using Persistence;

#endregion

namespace Geometry
{
	/// <summary>
	/// Represents a set of coordinate systems arranged in a hierarchical structure.
	/// </summary>
	public class HierarchicalCoordinateSystems : ICoordinateNode, IVectorMapper, IPersistable, ISaveable,
		IBinaryPersistable, IDescribable
	{
		#region Fields

		/// <summary>
		/// The internal collection of coordinates systems.
		/// </summary>
		private readonly System.Collections.Generic.LinkedList<ICoordinateNode> systems =
			new System.Collections.Generic.LinkedList<ICoordinateNode>();

		/// <summary>
		/// The identifiable.
		/// </summary>
		private readonly Identifier id = new Identifier();

		/// <summary>
		/// Raised when a system is added or removed, and forwarded whenever any contained system
		/// reports a change of its own.
		/// </summary>
		private Action updated;

		#endregion

		#region Events

		/// <summary>
		/// Occurs when the transformation changes.
		/// </summary>
		public event Action Updated
		{
			add
			{
				Action original;
				Action comparand;

				original = this.updated;

				// Lock-free subscribe: the combined delegate is stored only if no other thread
				// replaced the field meanwhile, otherwise the loop retries with the newer value.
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

				// Same compare-and-retry loop as add, so a concurrent subscribe and unsubscribe
				// cannot lose each other's change.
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
		/// Applies the reverse mapping of every system in the order the
		/// systems were added.
		/// </summary>
		/// <param name="vector">The vector to transform.</param>
		/// <returns>The transformed vector.</returns>
		public Vector3 Reverse(Vector3 vector)
		{
			// Reverse walks first-added to last-added, the opposite order of Forward, so that
			// Reverse undoes Forward for the whole chain.
			foreach (var transformation in this.systems)
			{
				// Every system must also implement IVectorMapper; a node that does not makes this
				// cast throw.
				vector = ((IVectorMapper) transformation).Reverse(vector);
			}


			return vector;
		}

		/// <summary>
		/// Applies the forward mapping of every system, starting with the
		/// system that was added last.
		/// </summary>
		/// <param name="vector">The vector to transform.</param>
		/// <returns>The transformed vector.</returns>
		public Vector3 Forward(Vector3 vector)
		{
			// Forward starts with the most recently added system and ends with the first one.
			foreach (var transformation in this.systems.Reverse())
			{
				vector = ((IVectorMapper) transformation).Forward(vector);
			}


			return vector;
		}

		/// <summary>
		/// Adds a transformation to the list of transformation.
		/// </summary>
		/// <param name="transformation">The transformation to add.</param>
		public void AddSystem(ICoordinateNode transformation)
		{
			((IVectorMapper) transformation).Updated += this.OnSystemUpdated;
			// Subscribe before raising so that later changes of this system are forwarded too.
			this.systems.AddLast(transformation);
			this.RaiseUpdated();
		}

		/// <summary>
		/// Removes the last transformation.
		/// </summary>
		public void RemoveLastSystem()
		{
			((IVectorMapper) this.systems.Last()).Updated -= this.OnSystemUpdated;
			// Last() throws on an empty chain, so this must not be called when no system remains.
			this.systems.RemoveLast();
			this.RaiseUpdated();
		}

		private void RaiseUpdated()
		{
			// Reads the field once, so a handler removed on another thread after the read may
			// still run this time.
			this.updated?.Invoke();
		}

		/// <summary>
		/// Handles the changed event of the current element.
		/// </summary>
		private void OnSystemUpdated()
		{
			this.RaiseUpdated();
		}

		#endregion

		#region Properties

		public Identifier Id { get { return id; } }

		#endregion

		#region Serialization

		/// <summary>
		/// The names of elements and attributes.
		/// </summary>
		private static class Registration
		{
			#region Constants

			public const string TypeName =
				"BRASATRA.Geometry.HierarchicalCoordinateSystems";

			public const string SystemsName = "Systems";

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
			public static SchemaVersion Version => CurrentVersion;

			#endregion
		}

		/// <summary>
		/// Must stay equal to Registration.TypeName, otherwise saved data names a type the registry
		/// does not know.
		/// </summary>
		public string Label => "BRASATRA.Geometry.HierarchicalCoordinateSystems";

		public SchemaVersion Metadata
		{
			get
			{
				return Registration.Version;
			}
		}

		public void Push(DataWriter data, PropertyName name, IReadContext context)
		{
			// Loads into the existing list, so systems read this way are not subscribed to through
			// AddSystem and their changes are not forwarded.
			ObjectRegistry.LoadCollection<ICoordinateNode>(systems, data, name + "Systems", context);
		}

		public void Read(DataWriter data, PropertyName name, DataReader context)
		{
			ObjectRegistry.SaveCollection<ICoordinateNode>(systems, data, name + "Systems", context);
		}

		private static IPersistable Create()
		{
			return new HierarchicalCoordinateSystems();
		}

		internal static void RegisterType()
		{
			// Registers the parameterless factory so that loading can create an empty chain before
			// reading its systems.
			ObjectRegistry.RegisterCreator(Registration.TypeName, Registration.Version, new ObjectFactory(Create));
		}

		#endregion
	}
}
