using System;
using System.Threading;
using Core;
using Persistence;

namespace Geometry
{
    /// <summary>
    /// This class represents a translation in 2D space.
    /// </summary>
    public class Translation2D : IPointSpace, IPersistable, ISaveable, IBinaryPersistable, IDescribable
    {
        #region Fields

        /// <summary>
        /// Held by value, so changes come only through the setters and the Translate/Deserialize
        /// members below.
        /// </summary>
        private Point2D _value;
        private Action _valueChanged;

        /// <summary>
        /// Each instance gets its own identifier, including copies made with the copy constructor.
        /// </summary>
        private readonly Identifier _identification = new Identifier();

        #endregion

        #region Construction

        /// <summary>
        /// Creates a new translation with the given deltas as a <see cref="Point2D" />.
        /// </summary>
        /// <param name="deltas">The translation value as a <see cref="Point2D" />.</param>
        public Translation2D(Point2D deltas)
        {
            _value = deltas;
        }

        /// <summary>
        /// Creates a new translation with the deltas of another translation.
        /// </summary>
        /// <param name="deltas">The translation to copy the deltas from.</param>
        public Translation2D(Translation2D deltas)
        {
            // Copies only the deltas. The copy has its own identifier and starts with no Refreshed
            // subscribers.
            _value = deltas._value;
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Translation2D()
        {
            // The zero translation: Project and Unproject return their input unchanged.
            _value = new Point2D(0.0, 0.0);
        }

        #endregion

        #region Events

        /// <summary>
        /// Event that is fired when the translation is changed.
        /// </summary>
        public event Action Refreshed
        {
            // Lock-free subscribe. It builds the combined delegate from a snapshot and publishes
            // it only if the field still holds that snapshot. Otherwise it retries with the value
            // another thread stored, so concurrent add/remove calls never lose a handler.
            add
            {
                Action prevHandler;
                Action newHandler = _valueChanged;

                do
                {
                    prevHandler = newHandler;
                    Action newHandlerTemp = (Action) Delegate.Combine(prevHandler, value);
                    newHandler = Interlocked.CompareExchange(ref _valueChanged, newHandlerTemp, prevHandler);
                } while (!ReferenceEquals(newHandler, prevHandler));
            }
            // Lock-free unsubscribe, using the same compare-and-retry loop as add.
            remove
            {
                Action prevHandler;
                Action newHandler = _valueChanged;

                do
                {
                    prevHandler = newHandler;
                    Action newHandlerTemp = (Action) Delegate.Remove(prevHandler, value);
                    newHandler = Interlocked.CompareExchange(ref _valueChanged, newHandlerTemp, prevHandler);
                } while (!ReferenceEquals(newHandler, prevHandler));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Mutating addition of a <see cref="Translation2D"/> with another <see cref="Translation2D"/>,
        /// putting the sum into the current one.
        /// </summary>
        /// <param name="rhs">The right-hand-side translation.</param>
        public void TranslateBy(Translation2D rhs)
        {
            // Raises Refreshed even when rhs is the zero translation, unlike the property setters,
            // which raise only on a real change.
            _value += rhs._value;
            OnValueChanged();
        }

        /// <summary>
        /// Addition of a <see cref="Translation2D"/> another <see cref="Translation2D"/>.
        /// </summary>
        /// <param name="lhs">The left-hand-side translation.</param>
        /// <param name="rhs">The right-hand-side translation.</param>
        public static Translation2D Add(Translation2D lhs, Translation2D rhs)
        {
            // Leaves both operands untouched and gives the result a fresh identifier.
            return new Translation2D(lhs._value + rhs._value);
        }

        /// <summary>
        /// The deltas as a <see cref="Point2D" />.
        /// </summary>
        public Point2D Offset
        {
            get => _value;
            set
            {
                // Raises Refreshed only when a coordinate actually differs, so assigning the
                // current value is silent.
                if (_value.X != value.X || _value.Y != value.Y)
                {
                    _value = value;
                    OnValueChanged();
                }
            }
        }

        /// <summary>
        /// The deltaX.
        /// </summary>
        public double X
        {
            get => _value.X;
            set
            {
                if (_value.X != value)
                {
                    // Replaces only X and keeps Y, then notifies.
                    _value = _value.WithX(value);
                    OnValueChanged();
                }
            }
        }

        /// <summary>
        /// The deltaY.
        /// </summary>
        public double Y
        {
            get => _value.Y;
            set
            {
                if (_value.Y != value)
                {
                    // Replaces only Y and keeps X, then notifies.
                    _value = _value.WithY(value);
                    OnValueChanged();
                }
            }
        }

        /// <summary>
        /// Mutating translation of a <see cref="Point2D"/>.
        /// </summary>
        /// <param name="delta">
        /// The point is expected to belong to the same coordinate system as the point tuple this translation instance holds.
        /// </param>
        public void TranslatePointInPlace(ref Point2D delta)
        {
            // Adds the deltas: with deltas (2, 3), the point (1, 1) becomes (3, 4).
            delta = delta + _value;
        }

        /// <summary>
        /// Mutating translation of a <see cref="Point2D"/> back to the reference system of this translation.
        /// </summary>
        /// <param name="delta">
        /// The point is expected to belong to a coordinate system translated to the one of this instance.
        /// </param>
        public void UntranslatePointInPlace(ref Point2D delta)
        {
            // Inverse of TranslatePointInPlace: (3, 4) goes back to (1, 1) with deltas (2, 3).
            delta = delta - _value;
        }

        /// <summary>
        /// Non-Mutating translation of a <see cref="Point2D"/>.
        /// </summary>
        /// <param name="delta">
        /// The point is expected to belong to the same coordinate system as the point tuple this translation instance holds.
        /// </param>
        public Point2D Project(Point2D delta)
        {
            return delta + _value;
        }

        /// <summary>
        /// Non-Mutating translation of a <see cref="Point2D"/> back to the reference system of this translation.
        /// </summary>
        /// <param name="delta">
        /// The point is expected to belong to a coordinate system translated to the one of this instance.
        /// </param>
        public Point2D Unproject(Point2D delta)
        {
            return delta - _value;
        }

        /// <summary>
        /// The identifier of this instance.
        /// </summary>
        public Identifier Id => _identification;

        /// <summary>
        /// The qualified type name used for persistence.
        /// </summary>
        public string Label => Registration.QualifiedName;

        /// <summary>
        /// The schema version used for persistence.
        /// </summary>
        public SchemaVersion Metadata => Registration.Descriptor;

        /// <summary>
        /// Reads the translation from the given store.
        /// </summary>
        public void Push(DataWriter store, PropertyName tag, IReadContext context)
        {
            // The key is the caller's tag plus the bare type name. It must match the key built in
            // Serialize, or stored data will not be found.
            ListSerializer.ReadVector2(store, tag + Registration.BareName, out _value);
        }

        /// <summary>
        /// Writes the translation to the given store.
        /// </summary>
        public void Read(DataWriter store, PropertyName tag, DataReader reader)
        {
            ListSerializer.WriteVector2(store, tag + Registration.BareName, _value);
        }

        /// <summary>
        /// Factory used by the registry when loading. It creates the zero translation, which
        /// Deserialize then fills.
        /// </summary>
        private static IPersistable Create()
        {
            return new Translation2D();
        }

        internal static void RegisterType()
        {
            // Must run before any stored Translation2D is loaded, so the qualified name can be
            // resolved to this factory.
            ObjectRegistry.RegisterCreator(Registration.QualifiedName, Registration.Descriptor, new ObjectFactory(Create));
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Raiser for Refreshed to stay thread-safe.
        /// </summary>
        private void OnValueChanged()
        {
            // Copies the delegate to a local first, so a handler removed by another thread between
            // the null check and the call cannot cause a null invocation.
            Action handler = _valueChanged;

            if (handler == null) return;

            handler();
        }

        private static class Registration
        {
            /// <summary>
            /// The persisted type key. Changing it would keep files written with the old name from
            /// loading.
            /// </summary>
            public const string QualifiedName = "BRASATRA.Geometry.Translation2D";
            public const string BareName = "Translation2D";

            public static SchemaVersion Descriptor => descriptor;

            /// <summary>
            /// Schema 1.0. Raise it when the stored layout changes.
            /// </summary>
            private static readonly SchemaVersion descriptor = new SchemaVersion(1, 0);
        }

        #endregion
    }
}
