using Core;
using Persistence;
using System;
using System.Linq;

namespace Geometry
{
    /// <summary>
    /// A class representing a Rotation
    /// </summary>
    public class Rotation : IMutableFrame, IFrame, IVectorTransform, IPersistable, ISaveable, IBinaryPersistable, IDescribable
    {
        private Quaternion _Rotation;

        private Vector3 _Axis;

        private readonly Identifier _Id = new Identifier();

        /// <summary>
        /// Standard constructor
        /// </summary>
        public Rotation()
        {
            _Rotation = Quaternion.One();
            _Axis = new Vector3(1,0,0);
        }

        /// <summary>
        /// Constructor taking a quaternion
        /// </summary>
        public Rotation(Quaternion quaternion)
        {
            // The quaternion is normalized before it is stored, but the axis is taken from the
            // imaginary part of the original.
            _Rotation = quaternion.Normalized();
            _Axis = quaternion.Imaginary;
            _Axis = _Axis.Normalized();
        }

        /// <summary>
        /// Constructed from another frame
        /// </summary>
        /// <param name="copy"></param>
        public Rotation(IFrame copy)
        {
            // The axis and quaternion are taken unchanged, without normalization.
            _Axis = copy.Origin;
            _Rotation = copy.Matrix;
        }

        /// <summary>
        /// Constructor that takes axis and rotation in radians
        /// </summary>
        /// <param name="axis">The axis of the rotation</param>
        /// <param name="rotationInRadian">The rotation value in radians</param>
        public Rotation(Vector3 axis, double rotationInRadian)
        {
            _Axis = axis.Normalized();
            var quaternion = GetRotationQuaternion(_Axis, rotationInRadian);
            _Rotation = quaternion.Normalized();
        }

        /// <summary>
        /// The axis of the rotation
        /// </summary>
        public Vector3 Origin
        {
            get => _Axis;

            set
            {
                _Axis = value.Normalized();
                // The angle is read from the old quaternion before that quaternion is replaced.
                var quaternion = GetRotationQuaternion(_Axis, Angle);
                _Rotation = quaternion.Normalized();
                Notifier.SafeInvoke(Modified);
            }
        }

        /// <summary>
        /// The value of the rotation in radians
        /// </summary>
        public double Angle
        {
            // Assumes a unit quaternion. The real part is cos(θ/2), so a value of 0 gives an angle
            // of π.
            get => 2 * Math.Acos(_Rotation.Real);

            set
            {
                var newQuaternion = GetRotationQuaternion(_Axis, value);
                if (SetRotationQuaternion(newQuaternion))
                {
                    _Rotation = newQuaternion.Normalized();
                    Notifier.SafeInvoke(Modified);
                }
            }
        }

        /// <summary>
        /// Returns the inverse rotation
        /// </summary>
        public IMutableFrame ToMutable()
        {
            // For a unit quaternion the conjugate is the inverse rotation.
            return new Rotation(_Rotation.Conjugate);
        }

        /// <summary>
        /// The underlying Quaternion
        /// </summary>
        public Quaternion Matrix => _Rotation;

        /// <inheritdoc />
        public Vector3 MapForward(Vector3 vector)
        {
            var quaternion = new Quaternion(0, vector);
            // Applies q·v·q*; MapBackward swaps the order so that it undoes this.
            quaternion = _Rotation * quaternion * _Rotation.Conjugate;
            return quaternion.Imaginary;
        }

        /// <inheritdoc />
        public Vector3 MapBackward(Vector3 vector)
        {
            var quaternion = new Quaternion(0, vector);
            quaternion = _Rotation.Conjugate * quaternion * _Rotation;
            return quaternion.Imaginary;
        }

        /// <inheritdoc />
        public event Action Modified;

        /// <summary>
        /// Adds the given rotation to this
        /// </summary>
        public void CopyFrom(IFrame anotherRotation)
        {
            // The other rotation is applied after this one. The axis is then rebuilt from the
            // result, and an identity result has no defined axis.
            this._Rotation = (anotherRotation.Matrix * this._Rotation).Normalized();
            this._Axis = this._Rotation.Imaginary;
            this._Axis = this._Axis.Normalized();

            Notifier.SafeInvoke(Modified);
        }

        /// <summary>
        /// Sets the value of this Rotation to the value of another Rotation
        /// </summary>
        /// <param name="anotherRotation"></param>
        public void CopyInto(IFrame anotherRotation)
        {
            // The axis is assigned even when the quaternion is equal and no event is raised.
            this._Axis = anotherRotation.Origin;

            if (SetRotationQuaternion(anotherRotation.Matrix))
            {
                this._Rotation = anotherRotation.Matrix;
                Notifier.SafeInvoke(Modified);
            }
        }

        /// <summary>
        /// Combines two rotations, the second applied after the first
        /// </summary>
        public static IMutableFrame Multiply(IFrame first, IFrame second)
        {
            // Quaternion products apply from right to left, so first is placed on the right.
            return new Rotation(second.Matrix * first.Matrix);
        }

        /// <summary>
        /// Creates the rotation that turns one direction into another
        /// </summary>
        public static Rotation FromTo(Vector3 from, Vector3 to)
        {
            from = from.Normalized();
            to = to.Normalized();

            // The threshold is near the smallest subnormal double, so only directions that are
            // almost exactly equal count as the same.
            if ((from - to).SqrMagnitude < 5e-323) return new Rotation();

            Vector3 axis;
            double angle;

            if ((from + to).SqrMagnitude < 5e-323)
            {
                // Opposite directions have no unique axis, so any perpendicular vector is used and
                // the rotation is by π.
                var perpendicular = new Vector3(from.Z, 0, -from.X);
                if (Math.Abs(from.X) < Math.Abs(from.Y)) perpendicular = new Vector3(0, from.Z, -from.Y);

                return new Rotation(perpendicular.Cross(from).Normalized(), Math.PI);
            }

            axis = from.Cross(to);
            // The value is clamped because rounding can push the cross product length above 1,
            // outside the domain of Asin.
            angle = Math.Asin(Math.Min(axis.Magnitude, 1));
            // Asin only covers up to π/2; a negative dot product means the angle is obtuse.
            if (from * to < 0) angle = Math.PI - angle;

            return new Rotation(axis, angle);
        }

        /// <summary>
        /// Gets a quaternion representing the rotation
        /// </summary>
        private Quaternion GetRotationQuaternion(Vector3 axis, double rotationInRadian)
        {
            double halfSine = Math.Sin(0.5 * rotationInRadian);

            var q = new Quaternion(Math.Cos(0.5 * rotationInRadian),  
                                   halfSine * axis[0] , 
                                   halfSine * axis[1] ,
                                   halfSine * axis[2]);

            // Multiplying by the sign keeps the imaginary part pointing along the axis when the
            // sine is negative.
            double sign = halfSine < 0 ? -1 : 1;
            return q * sign;
        }

        private bool SetRotationQuaternion(Quaternion newQuaternion)
        {
            // Exact component equality is used, so any change, however small, counts as new.
            if (newQuaternion.Real == _Rotation.Real &&
                newQuaternion.Imaginary.X == _Rotation.Imaginary.X &&
                newQuaternion.Imaginary.Y == _Rotation.Imaginary.Y &&
                newQuaternion.Imaginary.Z == _Rotation.Imaginary.Z) return false;


            return true;
        }

        /// <inheritdoc />
        public Identifier Id => _Id;

        /// <inheritdoc />
        public string Label => RotationMeta.TypeName;

        /// <inheritdoc />
        public SchemaVersion Metadata => RotationMeta.Descriptor;

        /// <summary>
        /// Load function for the xml. Should not be used by the user
        /// </summary>
        public void Push(DataWriter reader, PropertyName name, IReadContext context)
        {
            ListSerializer.ReadQuaternion(reader, name + "Rotation", out _Rotation);

            // When no axis is stored, it is derived from the quaternion.
            if (reader.Validate(name + "Axis" + "__Vector3_X__"))
            {
                ListSerializer.ReadVector3(reader, name + "Axis", out _Axis);
                return;
            }

            _Axis = _Rotation.Imaginary.Normalized();
        }

        /// <summary>
        /// Store function for the Xml. Should not be used by the user
        /// </summary>
        public void Read(DataWriter writer, PropertyName name, DataReader context)
        {
            ListSerializer.WriteQuaternion(writer, name + "Rotation", _Rotation);
            ListSerializer.WriteVector3(writer, name + "Axis", _Axis);
        }

        private static IPersistable CreateRotation()
        {
            return new Rotation();
        }

        internal static void RegisterType()
        {
            ObjectRegistry.RegisterCreator(RotationMeta.TypeName, RotationMeta.Descriptor, CreateRotation);
        }

        private static class RotationMeta
        {
            public const string TypeName = "BRASATRA.Geometry.Rotation";
            public const string RotationName = "Rotation";
            public const string AxisName = "Axis";

            public static SchemaVersion Descriptor => _Version;
            private static readonly SchemaVersion _Version = new SchemaVersion(1, 0);
        }
    }
}
