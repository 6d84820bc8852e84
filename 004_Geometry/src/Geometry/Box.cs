using System;
using System.Threading;
using Core;
using Persistence;

namespace Geometry
{
    /// <summary>
    /// This class represents a non-rotated box in three-dimensional space whose borders are orthogonal to the world coordinate axes.
    /// </summary>
    public class Box : IPersistable, ISaveable, IBinaryPersistable, IDescribable
    {
        #region Fields

        private Vector3 bottomLowerLeft;
        private Vector3 topUpperRight;
        private Action valueChanged;

        private readonly Identifier identification = new Identifier();

        #endregion

        #region Construction

        /// <summary>
        /// Creates a new empty box.
        /// </summary>
        public Box()
        {
            // A degenerate box with both corners at the origin.
            bottomLowerLeft = new Vector3(0.0, 0.0, 0.0);
            topUpperRight = new Vector3(0.0, 0.0, 0.0);
        }

        /// <summary>
        /// Creates a new box from the contents of another box.
        /// </summary>
        /// <param name="other">Box to be copied.</param>
        public Box(Box other)
        {
            // Copies the corners only. The copy has its own identifier and no subscribers.
            bottomLowerLeft = other.bottomLowerLeft;
            topUpperRight = other.topUpperRight;
        }

        #endregion

        #region Events

        private event Action ChangedInternal
        {
            // Lock-free subscribe: the combined delegate is published only if the field still
            // holds the snapshot, otherwise the loop retries.
            add
            {
                Action prevHandler;
                Action newHandler = valueChanged;

                do
                {
                    prevHandler = newHandler;
                    Action newHandlerTemp = (Action)Delegate.Combine(prevHandler, value);
                    newHandler = Interlocked.CompareExchange(ref valueChanged, newHandlerTemp, prevHandler);
                } while (!ReferenceEquals(newHandler, prevHandler));
            }
            remove
            {
                Action prevHandler;
                Action newHandler = valueChanged;

                do
                {
                    prevHandler = newHandler;
                    Action newHandlerTemp = (Action)Delegate.Remove(prevHandler, value);
                    newHandler = Interlocked.CompareExchange(ref valueChanged, newHandlerTemp, prevHandler);
                } while (!ReferenceEquals(newHandler, prevHandler));
            }
        }

        /// <summary>
        /// Event that is raised when the box' dimensions change.
        /// </summary>
        public event Action Changed
        {
            add => ChangedInternal += value;
            remove => ChangedInternal -= value;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The lower (smallest) corner of the box in the world coordinate system.
        /// </summary>
        public Vector3 BottomLowerLeft
        {
            get => bottomLowerLeft;
            set
            {
                // Notifies only when a coordinate changes. Nothing forces this corner to stay
                // below TopUpperRight.
                if (bottomLowerLeft.X != value.X || bottomLowerLeft.Y != value.Y || bottomLowerLeft.Z != value.Z)
                {
                    bottomLowerLeft = value;
                    Notifier.SafeInvoke(valueChanged);
                }
            }
        }

        /// <summary>
        /// The upper (largest) corner of the box in the world coordinate system.
        /// </summary>
        public Vector3 TopUpperRight
        {
            get => topUpperRight;
            set
            {
                // Notifies only on a real change, and nothing is checked against BottomLowerLeft.
                if (topUpperRight.X != value.X || topUpperRight.Y != value.Y || topUpperRight.Z != value.Z)
                {
                    topUpperRight = value;
                    Notifier.SafeInvoke(valueChanged);
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// The identifier of this instance.
        /// </summary>
        public Identifier Id => identification;

        /// <summary>
        /// The qualified type name used for persistence.
        /// </summary>
        public string Label => Registration.QualifiedName;

        /// <summary>
        /// The schema version used for persistence.
        /// </summary>
        public SchemaVersion Metadata => Registration.Descriptor;

        /// <summary>
        /// Reads the corners of the box from the given store.
        /// </summary>
        public void Push(DataWriter store, PropertyName tag, IReadContext context)
        {
            // Both corners use their own keys, which must match the names Serialize writes.
            // Restoring does not raise Changed.
            ListSerializer.ReadVector3(store, tag + Registration.BottomLowerLeftName, out bottomLowerLeft);
            ListSerializer.ReadVector3(store, tag + Registration.TopUpperRightName, out topUpperRight);
        }

        /// <summary>
        /// Writes the corners of the box to the given store.
        /// </summary>
        public void Read(DataWriter store, PropertyName tag, DataReader reader)
        {
            ListSerializer.WriteVector3(store, tag + Registration.BottomLowerLeftName, bottomLowerLeft);
            ListSerializer.WriteVector3(store, tag + Registration.TopUpperRightName, topUpperRight);
        }

        private static IPersistable Create()
        {
            // Registry factory. The degenerate origin box is filled in by Deserialize.
            return new Box();
        }

        internal static void RegisterType()
        {
            ObjectRegistry.RegisterCreator(Registration.QualifiedName, Registration.Descriptor, new ObjectFactory(Create));
        }

        private static class Registration
        {
            /// <summary>
            /// The persisted type key. Changing it breaks loading of existing files.
            /// </summary>
            public const string QualifiedName = "BRASATRA.Geometry.Box";
            public const string BottomLowerLeftName = "BottomLowerLeft";
            public const string TopUpperRightName = "TopUpperRight";

            public static SchemaVersion Descriptor => descriptor;

            private static readonly SchemaVersion descriptor = new SchemaVersion(1, 0);
        }

        #endregion
    }
}
