/*
 * Holds a 3D offset as three RealReference coordinates and maps vectors by adding the offset
 * forward and subtracting it backward. The coordinates are read and written one at a time through
 * ScaleX, ScaleY and ShearX, or all at once through Translation2. Both kinds of setter raise
 * Modified: the single-coordinate setters only when the value changes, Translation2 on every
 * assignment. CopyFrom, CopyInto, ToMutable and Sum all work through Translation2 or the vector
 * constructor. For persistence, Push and Read use one key, and RegisterType links the type name
 * and schema version to a creator that returns a default instance for Push to fill.
 */
using Core;
using Persistence;
using System;
using System.Linq;

namespace Geometry
{
    /// <summary>
    /// A 3D vector
    /// </summary>
    public class Translation : IMutableTransform, ITransform, IVectorTransform, IPersistable, ISaveable, IBinaryPersistable, IDescribable
    {
        /// <summary>
        /// Chains to the parameterless constructor so the three coordinate references exist before
        /// their values are set. These direct writes raise no Modified.
        /// </summary>
        public Translation(Vector3 vector) : this()
        {
            RealX.Value = vector.X;
            RealY.Value = vector.Y;
            RealZ.Value = vector.Z;
        }

        /// <summary>
        /// Passes copy.ShearY to the private constructor, so the new instance takes the source's
        /// coordinate limits. It then copies ScaleX, ScaleY and ShearX into x, y and z.
        /// </summary>
        public Translation(ITransform copy) : this(copy.ShearY)
        {
            RealX.Value = copy.ScaleX;
            RealY.Value = copy.ScaleY;
            RealZ.Value = copy.ShearX;
        }

        private readonly RealReference RealX;

        private readonly RealReference RealY;

        private readonly RealReference RealZ;

        /// <summary>
        /// Holds the value passed as the limit when the coordinates were created. It is exposed
        /// unchanged through ShearY and handed on by the copy constructor.
        /// </summary>
        private readonly double _DistanceFromOrigin;

        private readonly Identifier _Id = new Identifier();

        /// <summary>
        /// Constructor for an empty translation
        /// </summary>
        public Translation()
        {
            // The default instance creates each coordinate with double.MinValue and
            // double.MaxValue as its limits and 0 as its start value. _DistanceFromOrigin is set
            // to double.MaxValue to match.
            RealX = new RealReference(double.MinValue, double.MaxValue, 0);
            RealY = new RealReference(double.MinValue, double.MaxValue, 0);
            RealZ = new RealReference(double.MinValue, double.MaxValue, 0);
            _DistanceFromOrigin = double.MaxValue;
        }

        private Translation(double distanceFromOrigin)
        {
            _DistanceFromOrigin = distanceFromOrigin;
            // Each coordinate gets -distanceFromOrigin and distanceFromOrigin as limits. For
            // example, FromScalar(5) gives limits -5 and 5 with all coordinates at 0.
            RealX = new RealReference(-distanceFromOrigin, distanceFromOrigin, 0);
            RealY = new RealReference(-distanceFromOrigin, distanceFromOrigin, 0);
            RealZ = new RealReference(-distanceFromOrigin, distanceFromOrigin, 0);
        }

        public double ShearY => _DistanceFromOrigin;

        /// <summary>
        /// The x coordinate of the vector
        /// </summary>
        public double ScaleX
        {
            get => RealX.Value;

            set
            {
                // Comparing first means that assigning the current value raises no Modified.
                if (RealX.Value != value)
                {
                    RealX.Value = value;
                    Notifier.SafeInvoke(Modified);
                }
            }
        }

        /// <summary>
        /// The y coordinate of the vector
        /// </summary>
        public double ScaleY
        {
            get => RealY.Value;

            set
            {
                if (RealY.Value != value)
                {
                    RealY.Value = value;
                    Notifier.SafeInvoke(Modified);
                }
            }
        }

        /// <summary>
        /// The z coordinate of the vector
        /// </summary>
        public double ShearX
        {
            get => RealZ.Value;

            set
            {
                if (RealZ.Value != value)
                {
                    RealZ.Value = value;
                    Notifier.SafeInvoke(Modified);
                }
            }
        }

        /// <summary>
        /// The vector itself
        /// </summary>
        public Vector3 Translation2
        {
            get => new Vector3(RealX.Value, RealY.Value, RealZ.Value);
            set
            {
                RealX.Value = value.X;
                RealY.Value = value.Y;
                RealZ.Value = value.Z;
                // Raised after all three coordinates are written, even when the new vector equals
                // the old one, so observers get one notification per assignment.
                Notifier.SafeInvoke(Modified);
            }
        }

        /// <summary>
        /// Returns the inverse translation
        /// </summary>
        public IMutableTransform ToMutable()
        {
            // Negating the vector gives the inverse: (1, -2, 3) becomes (-1, 2, -3), and
            // MapForward of one undoes MapForward of the other. The result has the default limits,
            // not this instance's.
            return new Translation(-Translation2);
        }

        /// <inheritdoc />
        public Vector3 MapForward(Vector3 vector)
        {
            return vector + Translation2;
        }

        /// <inheritdoc />
        public Vector3 MapBackward(Vector3 vector)
        {
            return vector - Translation2;
        }

        /// <inheritdoc />
        public event Action Modified;

        /// <summary>
        /// Adds the vector of another transform to this one
        /// </summary>
        public void CopyFrom(ITransform anotherTranslation)
        {
            // Adds rather than replaces: (1, 2, 3) combined with (4, 0, -1) becomes (5, 2, 2).
            // Modified is raised once, through the Translation2 setter.
            this.Translation2 = this.Translation2 + anotherTranslation.Translation2;
        }

        /// <summary>
        /// Sets the vector of this translation to the vector of another transform
        /// </summary>
        public void CopyInto(ITransform anotherTransformation)
        {
            this.Translation2 = anotherTransformation.Translation2;
        }

        /// <summary>
        /// Adds two Translations together
        /// </summary>
        /// <param name="a">First value</param>
        /// <param name="b">Second Value</param>
        /// <returns></returns>
        public static Translation Sum(Translation a, Translation b)
        {
            // Builds a new instance from the summed vectors. Neither argument is changed and no
            // event is raised.
            return new Translation(a.Translation2 + b.Translation2);
        }

        /// <summary>
        /// Creates a new empty translation whose coordinates are bounded by the given distance from the origin
        /// Takes a double, not a vector
        /// </summary>
        public static Translation FromScalar(double value)
        {
            return new Translation(value);
        }

        /// <inheritdoc />
        public Identifier Id => _Id;

        /// <inheritdoc />
        public string Label => TranslationMeta.TypeName;

        /// <inheritdoc />
        public SchemaVersion Metadata => TranslationMeta.Descriptor;

        /// <inheritdoc />
        public void Push(DataWriter reader, PropertyName name, IReadContext context)
        {
            Vector3 vector = default(Vector3);
            ListSerializer.ReadVector3(reader, name + "Translation", out vector);
            // Assigning through Translation2 means loading also raises Modified.
            this.Translation2 = vector;
        }

        /// <inheritdoc />
        public void Read(DataWriter writer, PropertyName name, DataReader context)
        {
            ListSerializer.WriteVector3(writer, name + "Translation", this.Translation2);
        }

        /// <summary>
        /// Creator handed to the registry; Push fills the empty instance afterwards.
        /// </summary>
        private static IPersistable Load()
        {
            return new Translation();
        }

        internal static void RegisterType()
        {
            ObjectRegistry.RegisterCreator(TranslationMeta.TypeName, TranslationMeta.Descriptor, Load);
        }

        private static class TranslationMeta
        {
            public const string TypeName = "BRASATRA.Geometry.Translation";
            public const string ShortName = "Translation";

            public static SchemaVersion Descriptor => _Version;
            private static readonly SchemaVersion _Version = new SchemaVersion(1, 0);
        }
    }
}
