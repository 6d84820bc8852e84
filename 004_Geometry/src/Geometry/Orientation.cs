using Core;
using Persistence;
using System;


namespace Geometry
{
    /// <summary>
    /// Stores the orientation for a voxel or a 3D-model
    /// </summary>
    public class Orientation : ICoordinateNode, IVectorMapper, IPersistable, ISaveable, IBinaryPersistable, IDescribable
    {
        private Rotation _Rotation;

        private readonly Identifier _Id = new Identifier();

        /// <summary>
        /// Initializes this instance as the identity rotation.
        /// </summary>
        public Orientation()
        {
            // A zero angle about any axis gives the identity rotation; the Z axis is only a
            // placeholder.
            _Rotation = new Rotation(new Vector3(0, 0, 1), 0.0);
            _Rotation.Modified += RotationChanged;
        }

        /// <summary>
        /// Constructor taking a rotation
        /// </summary>
        /// <param name="rotation">Rotation to assign to this orientation</param>
        public Orientation(IFrame rotation)
        {
            // A copy is made, so later changes to the argument do not reach this orientation.
            _Rotation = new Rotation(rotation);
            _Rotation.Modified += RotationChanged;
        }

        /// <summary>
        /// The rotation of this orientation
        /// </summary>
        public Rotation Rotation => _Rotation;

        /// <inheritdoc />
        public Identifier Id => _Id;

        /// <inheritdoc />
        public string Label => OrientationMeta.TypeName;

        /// <inheritdoc />
        public SchemaVersion Metadata => OrientationMeta.Descriptor;

        /// <inheritdoc />
        public void Push(DataWriter reader, PropertyName name, IReadContext context)
        {
            // The handler is detached before the rotation is replaced, so the old rotation no
            // longer raises Updated here.
            _Rotation.Modified -= RotationChanged;
            _Rotation = (Rotation)ObjectRegistry.LoadDictionary(reader, name + "Orientation", context);
            // The registry may return null, so the handler is attached only when a rotation was
            // read.
            if (_Rotation != null) _Rotation.Modified += RotationChanged;
        }

        /// <inheritdoc />
        public void Read(DataWriter writer, PropertyName name, DataReader context)
        {
            ObjectRegistry.SaveObject(_Rotation, writer, name + "Orientation", context);
        }

        private static IPersistable Load()
        {
            return new Orientation();
        }

        internal static void RegisterType()
        {
            ObjectRegistry.RegisterCreator(OrientationMeta.TypeName, OrientationMeta.Descriptor, Load);
        }

        /// <inheritdoc />
        public event Action Updated;

        /// <summary>
        /// Adds the given rotation to this orientation
        /// </summary>
        public void ApplyRotation(IFrame addedRotation)
        {
            // Nothing happens and Updated is not raised when the angle is zero.
            if (addedRotation.Angle == 0.0) return; //the argument is the identity, so nothing happens 

            // CopyFrom raises Modified, so the handler is detached around it and Updated is raised
            // once by the call below.
            _Rotation.Modified -= RotationChanged;
            _Rotation.CopyFrom(addedRotation);
            _Rotation.Modified += RotationChanged;
            OnUpdated();
        }

        /// <inheritdoc />
        public Vector3 Reverse(Vector3 vectorToTransform)
        {
            return _Rotation.MapBackward(vectorToTransform);
        }

        /// <inheritdoc />
        public Vector3 Forward(Vector3 vectorToTransform)
        {
            return _Rotation.MapForward(vectorToTransform);
        }

        private void RotationChanged()
        {
            OnUpdated();
        }

        private void OnUpdated()
        {
            Updated?.Invoke();
        }

        private static class OrientationMeta
        {
            public const string TypeName = "BRASATRA.Geometry.Orientation";
            public const string ShortName = "Orientation";

            public static SchemaVersion Descriptor => _Version;
            private static readonly SchemaVersion _Version = new SchemaVersion(1, 0);
        }
    }
}
