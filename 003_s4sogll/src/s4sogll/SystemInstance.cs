/*
 * Models one placed instance of a LinearArraySystem. It holds a renderer core with its
 * configuration, a SpeakerFrame of its boxes, and a position and orientation that are mirrored
 * into core.fykx. Setting the position or orientation, or any change reported by the frame,
 * recomputes the global point of the frame anchor and raises Changed for IPathSource and
 * IPositioned listeners. Configuration moves as bytes through Data, which writes or reads the
 * core's settings and then reloads the frame layout. Cloning snapshots the core and clones the
 * frame, then wires the cloned frame to the cloned core and instance.
 */
namespace s4sogll
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using s3;

    using Core;
    using Geometry;
    using s4ob;

    using eaba;

    using System.ComponentModel;
    using System.IO;

    public class SystemInstance : CloneableModel, IChangeNotifier, IPathSource, IPositioned
    {
        // inner members
        private IRendererCore core;
        private SpeakerFrame frame;
        private Duration orientation;
        private Vector3 position;
        private LinearArraySystem arraySystem;

        /// <summary>
        /// Global point of the frame anchor, kept current by UpdateCenterOfMass and exposed as
        /// Origin.
        /// </summary>
        private Vector3 centerOfMass = new Vector3();

        #region ** ctor/dtor

        /// <summary>
        /// Called only from GetEmptyClone. Every field except centerOfMass stays unset until
        /// FillEmptyClone fills it.
        /// </summary>
        private SystemInstance()
        {
        }

        internal SystemInstance(LinearArraySystem definition)
        {
            centerOfMass = new Vector3();
            arraySystem = definition;

            // The core must exist first, because the position, the orientation and the profile
            // name below are all read from it.
            InitializeCore();

            position = new Vector3(
                core.fykx.Position[0],
                core.fykx.Position[1],
                core.fykx.Position[2]);
            orientation = new Duration(
                    core.fykx.Orientation[0],
                    core.fykx.Orientation[1],
                    core.fykx.Orientation[2]);

            // StoreRank is handed to the frame as a callback and writes frame.Summary.Entry.Rank
            // into the core. The frame must be built before UpdateCenterOfMass, which reads
            // frame.Anchor.
            SourceProfile profile = definition.Data[core.fykx.memf.FrameName];
            frame = new SpeakerFrame(
                arraySystem, core, profile, definition.Transducers, definition.ReferenceStations, this.StoreRank);
            frame.Changed += this.OnFrameChanged;

            UpdateCenterOfMass();
        }

        #endregion

        #region ** properties

        internal IRendererCore Core
        {
            get { return core; }
        }

        public Vector3 Position
        {
            get { return new Vector3(position); }
            internal set
            {

                // Components are compared exactly. Only a real change updates the core and the
                // center of mass and raises Changed, once for each interface type.
                if (position[0] != value[0] ||
                   position[1] != value[1] ||
                   position[2] != value[2])
                {
                    position = new Vector3(value[0], value[1], value[2]);
                    core.fykx.Position = new Vector3(position[0], position[1], position[2]);
                    UpdateCenterOfMass();
                    RaisePropertyChanged("Position", typeof(IPathSource));
                    RaisePropertyChanged("Position", typeof(IPositioned));
                }
            }
        }

        public Duration Extent
        {
            get { return new Duration(orientation); }
            internal set
            {

                if (orientation[0] != value[0] ||
                   orientation[1] != value[1] ||
                   orientation[2] != value[2])
                {
                    // Same pattern as Position, but the event carries the name Orientation rather
                    // than Extent.
                    orientation = new Duration(value[0], value[1], value[2]);
                    core.fykx.Orientation = new Duration(orientation[0], orientation[1], orientation[2]);
                    UpdateCenterOfMass();
                    RaisePropertyChanged("Orientation", typeof(IPathSource));
                    RaisePropertyChanged("Orientation", typeof(IPositioned));
                }
            }
        }

        public ITrackSource Sequence { get { return frame; } }

        #region ** interface IPathSource

        public byte[] Data
        {
            get
            {
                // Serializes the current core configuration as UTF-8 without a byte-order mark.
                // The writer is flushed before ToArray so that buffered text reaches the stream.
                // Any result other than hddh.tjat yields null instead of bytes.
                System.IO.MemoryStream stream = new MemoryStream();
                Encoding encoding = new UTF8Encoding(false);
                StreamWriter writer = new StreamWriter(stream, encoding);

                hddh result = atbq.fdkt(writer, arraySystem.Definition, core.fykx.memf);
                writer.Flush();
                byte[] bytes = stream.ToArray();
                stream.Flush();
                if (result == hddh.tjat)
                {
                    return bytes;
                }
                return null;
            }
            internal set
            {
                hddi report;
                atcj config;
                hddh result;
                // Import runs in two stages: parse the bytes into config, then switch the core to
                // it. Each stage turns both thrown exceptions and failed results into an Exception
                // with a message. The frame is reloaded and XglcConfig raised only after both
                // stages succeed.
                System.IO.StreamReader reader = new StreamReader(new MemoryStream(value));

                try
                {
                    result = atbq.fdkt(reader, arraySystem.Definition, out config, out report);
                }
                catch (System.Exception ex)
                {
                    throw new Exception("EASE.Base.GLL.GenSystemConfigImEx.ImportFromStreamReader() failed: " +
                                        ex.Message);
                }

                if (result != hddh.tjat)
                    throw new Exception("EASE.Base.GLL.GenSystemConfigImEx.ImportFromStreamReader() failed. " +
                                        report.wfod);

                string message;
                bool switched;
                try
                {
                    switched = core.fykx.ahtk(arraySystem.Definition, config,
                                                          out message);
                }
                catch (System.Exception ex)
                {
                    throw new Exception("EASE.Base.GLL.GenSystemInstance.TrySwitchToNewConfig() failed: " +
                                        ex.Message);
                }

                if (!switched)
                    throw new Exception("EASE.Base.GLL.GenSystemInstance.TrySwitchToNewConfig() failed: " + message);


                frame.ReloadLayout(core);
                RaisePropertyChanged("XglcConfig", typeof(IPathSource));
            }
        }

        public Vector3 Origin { get { return centerOfMass; } }

        public IBoxView ScheduleAt(Vector3 target)
        {
            return new ShiftEdit(target, this);
        }

        public IBoxView ScheduleWithin(Duration target)
        {
            return new TiltEdit(target, this);
        }

        public IBoxView Encode(byte[] data)
        {
            return new BufferWriteOperation(data, this);
        }


        #endregion

        #region ** interface IPositioned

        /// <summary>
        /// Takes the step's local position from the frame summary and maps it to global coordinates
        /// with ToGlobal.
        /// </summary>
        public Vector3 MomentAt(int index)
        {
            return ToGlobal((frame.Summary.Entry.Steps).ToArray()[index].Position);
        }

        /// <summary>
        /// Get the orientation of the linearray given by its index.
        /// </summary>
        public double CoordinateAt(int index)
        {
            // The step must share the anchor's x within 10e-6, because the angle is measured in
            // the y-z plane around the anchor.
            Vector3 step = (frame.Summary.Entry.Steps).ToArray()[index].Position;
            Vector3 anchor = frame.Anchor;
            if (Math.Abs(anchor[0] - step[0]) > 10e-6)
                throw new Exception(
                    "Something is wrong: Suspending the linearray on this pinpoint would result in a rotation around it's facing-direction!");

            double dz = step[2] - anchor[2];
            double dy = anchor[1] - step[1];

            // The result stays within [-π/2, π/2]. With the anchor at the origin, a step at
            // (0,-1,1) gives dz=1, dy=1 and π/4, while a step at (0,-1,-1) gives dz=-1 and -π/4.
            if (dz >= 0) return Math.Atan2(dy, dz);
            else return -Math.Atan2(dy, -dz);
        }

        /// <summary>
        /// Linear search for the step whose CoordinateAt angle is nearest the given angle. Ties
        /// keep the lower index, and -1 is returned when the summary has no steps. Any step off the
        /// anchor's x makes it throw.
        /// </summary>
        public int IndexOf(double angle)
        {
            double bestDistance = double.MaxValue;
            int bestIndex = -1;

            for (int i = 0; i < (frame.Summary.Entry.Steps).Count(); i++)
            {
                double distance = Math.Abs(CoordinateAt(i) - angle);
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    bestIndex = i;
                }
            }

            return bestIndex;
        }

        public event BoxesChangedHandler StateChanged;

        public event BoxesChangedHandler Refreshed;

        public event PropertyChangedHandler Changed;

        #endregion

        #region ** interface IChangeNotifier

        /// <summary>
        /// Only the frame is reported as a dependent notifier.
        /// </summary>
        public IEnumerable<IChangeNotifier> GetSubjects()
        {
            return new List<IChangeNotifier> { frame };
        }

        public IEnumerable<Type> GetInterfaceTypes()
        {
            return new List<Type> { typeof(IPathSource), typeof(IPositioned) };
        }

        #endregion


        #endregion

        #region ** implementation

        protected override void LockForCloneImpl()
        {
            frame.LockForClone();
        }
        protected override void UnlockAfterCloneImpl()
        {
            frame.UnlockAfterClone();
        }

        protected override object GetEmptyClone()
        {
            return new SystemInstance();
        }

        /// <summary>
        /// The arraySystem reference is shared with the original, while the core is snapshotted and
        /// the frame cloned. The cloned frame is then given the cloned core as its renderer, and
        /// its Changed is wired to the clone's handler.
        /// </summary>
        protected override void FillEmptyClone(object target, IDictionary<CloneKey, object> clones)
        {
            SystemInstance clone = target as SystemInstance;

            clone.arraySystem = this.arraySystem;
            clone.core = core.Snapshot();
            clone.position = new Vector3(position);
            clone.orientation = new Duration(orientation);
            clone.frame = frame.Clone(clones) as SpeakerFrame;

            clone.frame.Renderer = clone.core;
            clone.frame.Changed += clone.OnFrameChanged;

            clone.centerOfMass = new Vector3(centerOfMass);
        }

        private void RaisePropertyChanged(string propertyName, Type interfaceType)
        {

            // The handler is copied to a local so that a listener removed between the null check
            // and the call cannot cause a null invocation.
            PropertyChangedHandler handler = Changed;
            if (handler != null)
                handler(interfaceType, this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Creates a new core, loads the system definition into it through ahtk and applies it with
        /// ApplyConfig. This runs before any core field is read.
        /// </summary>
        private void InitializeCore()
        {
            core = new IRendererCore();
            core.fykx.ahtk(arraySystem.Definition);
            this.ApplyConfig();

        }
        internal void ApplyConfig()
        {
            core.cmmh();
            core.cmmi();
            core.fykx.ahtl(arraySystem.Definition);
        }

        private void OnFrameChanged(Type interfaceType, IChangeNotifier sender, PropertyChangedEventArgs args)
        {
            UpdateCenterOfMass();
            RaisePropertyChanged("XglcConfig", typeof(IPathSource));
        }

        /// <summary>
        /// Maps frame.Anchor to global coordinates using the current position and orientation.
        /// CenterOfMass is raised only when some component moved by more than 10e-6.
        /// </summary>
        private void UpdateCenterOfMass()
        {
            Vector3 previous = centerOfMass;
            centerOfMass = CoordinateRotation.ToGlobalPoint(frame.Anchor, position, orientation);
            if (Math.Abs(previous[0] - centerOfMass[0]) > 10e-6 ||
                   Math.Abs(previous[1] - centerOfMass[1]) > 10e-6 ||
                   Math.Abs(previous[2] - centerOfMass[2]) > 10e-6)
            {

                RaisePropertyChanged("CenterOfMass", typeof(IPathSource));
            }
        }

        /// <summary>
        /// Rotates about -Y by orientation[2], then about -X by orientation[1], then about +Z by
        /// orientation[0], and only then translates by position. Changing this order changes the
        /// result, because rotations do not commute.
        /// </summary>
        private Vector3 ToGlobal(Vector3 local)
        {
            Point3 point = new Point3(local[0], local[1], local[2]);
            TransformStep tilt = new TransformStep(new Point3(0, -1, 0), orientation[2]);
            TransformStep pitch = new TransformStep(new Point3(-1, 0, 0), orientation[1]);
            TransformStep yaw = new TransformStep(new Point3(0, 0, 1), orientation[0]);

            point = tilt.MapForward(point);
            point = pitch.MapForward(point);
            point = yaw.MapForward(point);
            point += new Point3(position[0], position[1], position[2]);

            return new Vector3(point[0], point[1], point[2]);
        }

        internal IBoxView CreateSnapshot()
        {
            return new CommitOperation(this);
        }

        /// <summary>
        /// Callback given to the frame. It stores frame.Summary.Entry.Rank in core.fykx.memf under
        /// the definition's Kind.
        /// </summary>
        private void StoreRank()
        {
            core.fykx.memf.kmuv(arraySystem.Definition.Kind,
                                                  frame.Summary.Entry.Rank);
        }

        #endregion
    }
}
