/*
 * Holds one array's solver, position, orientation and frame model, and turns changes to them into
 * Changed notifications tagged with the interface they concern. The position and orientation
 * setters write through to the solver's nokb.afyh, and Payload serializes and imports the solver
 * configuration through ConfigImporter. The Add methods only build Change objects bound to this
 * system and change nothing themselves. Element positions and angles come from the frame's Subject
 * elements, mapped into world coordinates with the current orientation and position. Cloning
 * copies the solver and the frame and rewires the clone's frame events to the clone.
 */
using S4.Core;using BRASATRA.Geometry;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;

namespace BRASATRA.SoundSources.GLL
{
    public class ArraySystem : CloneableBase, INode, IChannelBuilder, IBounds
    {
        private ArraySolver _solver;
        private FrameModel _frame;
        private Orientation _orientation;
        private Point _position;
        private LinearrayView _view;

        private ArraySystem() { }
        /// <summary>
        /// CreateSolver must run first, because position, orientation and the frame definition are
        /// all read from the solver. UpdateOrigin runs last, once the frame exists to supply its
        /// anchor.
        /// </summary>
        internal ArraySystem(LinearrayView view)
        {
            Origin = new Point();
            _view = view;

            this.CreateSolver();
            _position = new Point(this._solver.nokb.afyh[0], this._solver.nokb.afyh[1], this._solver.nokb.afyh[2]);
            _orientation = new Orientation(this._solver.nokb.afyh.get_wlys(0), this._solver.nokb.afyh.get_wlys(1), this._solver.nokb.afyh.get_wlys(2));

            // The frame's definition is looked up in view.bedq under the key ktcs() returns.
            // SyncSelection is passed to the frame to be called back.
            ChannelFilterDefinition definition = view.bedq[this._solver.nokb.ypug.ktcs()];
            _frame = new FrameModel(_view, _solver, definition, view.bedq, view.bedq, SyncSelection);
            _frame.Changed += OnFrameChanged;
            UpdateOrigin();
        }

        internal ArraySolver Solver
        {
            get
            {
                return _solver;
            }
        }

        /// <summary>
        /// The getter returns a new Point object built from sseb(). The setter acts only when some
        /// coordinate differs exactly; it then stores the value, writes it to the solver and raises
        /// Position once for each interface.
        /// </summary>
        public Point Lower
        {
            get
            {
                return new Point(_position.sseb());
            }
            internal set
            {
                if ((!(_position[0] == value[0]) | !(_position[1] == value[1]) | !(_position[2] == value[2])))
                {
                    _position = new Point(value[0], value[1], value[2]);
                    _solver.nokb.afyh = new Point(_position[0], _position[1], _position[2]);
                    RaiseChanged("Position", typeof(IChannelBuilder));
                    RaiseChanged("Position", typeof(IBounds));
                }
            }
        }

        /// <summary>
        /// Same pattern as Lower: an exact comparison per angle, a write to the solver, then one
        /// Orientation notification per interface.
        /// </summary>
        public Orientation Upper
        {
            get
            {
                return new Orientation(_orientation.vglj());
            }
            internal set
            {
                if ((!(_orientation[0] == value[0]) | !(_orientation[1] == value[1]) | !(_orientation[2] == value[2])))
                {
                    _orientation = new Orientation(value[0], value[1], value[2]);
                    _solver.nokb.afyh = new Orientation(_orientation[0], _orientation[1], _orientation[2]);
                    RaiseChanged("Orientation", typeof(IChannelBuilder));
                    RaiseChanged("Orientation", typeof(IBounds));
                }
            }
        }

        public IStepConfig Config
        {
            get
            {
                return _frame;
            }
        }
        /// <summary>
        /// The getter writes UTF-8 without a byte order mark. It returns the bytes only when gppm
        /// reports the default ConfigResult, and otherwise returns null.
        /// </summary>
        public byte[] Payload
        {
            get
            {
                MemoryStream stream = new MemoryStream();
                Encoding UTF = new UTF8Encoding(false);
                StreamWriter writer = new StreamWriter(stream, UTF);
                var result = ConfigImporter.gppm(writer, _view.bedq, _solver.nokb.ypug);
                writer.Flush();
                var bytes = stream.ToArray();
                stream.Flush();
                if (result == default(ConfigResult)) return bytes; else return null;
            }
            // Any failure in import or switching throws before the frame is touched.
            // ApplyDefinitionReversed and the XglcConfig notification run only after dndb reports
            // success.
            internal set
            {
                ImportedConfig config;
                ConfigError error;
                ConfigResult result;
                StreamReader reader = new StreamReader(new MemoryStream(value));
                try { result = ConfigImporter.gppm(reader, _view.bedq, out config, out error); } catch (Exception xd) { throw new Exception("EASE.Base.GLL.GenSystemConfigImEx.ImportFromStreamReader() failed: " + xd.Message); }
                if (result != default(ConfigResult)) throw new Exception("EASE.Base.GLL.GenSystemConfigImEx.ImportFromStreamReader() failed. " + error.qgxh);
                bool switched;
                string message;
                try { switched = _solver.nokb.dndb(_view.bedq, config, out message); } catch (Exception x) { throw new Exception("EASE.Base.GLL.GenSystemInstance.TrySwitchToNewConfig() failed: " + x.Message); }
                if (!switched) throw new Exception("EASE.Base.GLL.GenSystemInstance.TrySwitchToNewConfig() failed: " + message);
                _frame.ApplyDefinitionReversed(_solver);
                RaiseChanged("XglcConfig", typeof(IChannelBuilder));
            }
        }
        public Point Origin { get; private set; }
        /// <summary>
        /// AddVector, AddRange and AddPayload only build Change objects for this system; applying
        /// them is left to whoever receives them.
        /// </summary>
        public Change AddVector(Point point)
        {
            return new SetCenterChange(point, this);
        }

        public Change AddRange(Orientation orientation)
        {
            return new SetWindowChange(orientation, this);
        }
        public Change AddPayload(byte[] payload)
        {
            return new SetDataChange(payload, this);
        }
        /// <summary>
        /// Takes the element's Index point from the frame subject and maps it to world coordinates
        /// through ToGlobal.
        /// </summary>
        public Point GetVector(int index)
        {
            return ToGlobal(_frame.Subject.vvoi.Elements.ToArray()[index].Index);
        }
        /// <summary>
        /// Angle of an element's pinpoint around the frame anchor in the y-z plane; the x
        /// coordinates must agree within 0.00001 or it throws. With x = pin.z − anchor.z and y =
        /// anchor.y − pin.y, a point 1 below and 1 ahead gives Atan2(1, 1) = π/4, and 1 below and 1
        /// behind gives −Atan2(1, 1) = −π/4. Both branches stay within ±π/2.
        /// </summary>
        public double GetValue(int index)
        {
            Point pinpoint = _frame.Subject.vvoi.Elements.ToArray()[index].Index;
            Point anchor = _frame.Anchor;
            if (Math.Abs(anchor[0] - pinpoint[0]) > 0.00001) throw new Exception("Something is wrong: Suspending the linearray on this pinpoint would result in a rotation around it's facing-direction!");
            var x = pinpoint[2] - anchor[2];
            var y = anchor[1] - pinpoint[1];
            if (x >= 0) return Math.Atan2(y, x); else return -Math.Atan2(y, -x);
        }
        /// <summary>
        /// Nearest element by absolute angle difference. The strict comparison keeps the first
        /// element on a tie, −1 means there are no elements, and GetValue may throw during the
        /// search.
        /// </summary>
        public int IndexOf(double angle)
        {
            double bestDistance = double.MaxValue; int bestIndex = -1; for (int i = 0; i < this._frame.Subject.vvoi.Elements.Count(); i++)
            {
                double distance = Math.Abs(GetValue(i) - angle);
                if (distance < bestDistance) { bestDistance = distance; bestIndex = i; }
            }
            return bestIndex;
        }
        public event ItemsChangedHandler BeforeChange;
        public event ItemsChangedHandler AfterChange;
        public event PropertyChangedHandler Changed;
        public IEnumerable<INode> GetModels() { return new List<INode> { _frame }; }
        public IEnumerable<Type> GetSupportedTypes() { return new List<Type> { typeof(IChannelBuilder), typeof(IBounds) }; }
        protected override void LockForCloneImpl()
        {
            _frame.LockForClone();
        }
        protected override void UnlockAfterCloneImpl()
        {
            _frame.UnlockAfterClone();
        }
        /// <summary>
        /// The private constructor creates no solver or frame, so FillEmptyClone must set every
        /// field.
        /// </summary>
        protected override object GetEmptyClone()
        {
            return new ArraySystem();
        }

        /// <summary>
        /// The view is shared, and the solver comes from okuj(). Position and orientation are
        /// rebuilt from their values, and the frame is cloned through Clone with the shared clones
        /// dictionary. The cloned frame is then pointed at the clone's solver and subscribed to the
        /// clone's handler, so its changes reach the clone's Changed event. Origin is copied, not
        /// recomputed.
        /// </summary>
        protected override void FillEmptyClone(object target, IDictionary<CloneKey, object> clones)
        {
            ArraySystem clone = target as ArraySystem;
            clone._view = _view;
            clone._solver = _solver.okuj();
            clone._position = new Point(_position.sseb());
            clone._orientation = new Orientation(_orientation.vglj());
            clone._frame = (FrameModel)_frame.Clone(clones);
            clone._frame.Definition = clone._solver;
            clone._frame.Changed += clone.OnFrameChanged;

            clone.Origin = new Point(Origin.sseb());
        }

        /// <summary>
        /// The interface type goes first in the handler call, letting listeners tell
        /// IChannelBuilder and IBounds notifications with the same property name apart.
        /// </summary>
        private void RaiseChanged(string propertyName, Type type)
        {
            var handler = Changed;
            if (handler != null)
                handler(type, this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Order: dndb(bedq) on the fresh solver, then ApplyConfig runs okuk, okul and dndc(bedq).
        /// </summary>
        private void CreateSolver()
        {
            _solver = new ArraySolver();
            _solver.nokb.dndb(_view.bedq);
            ApplyConfig();
        }

        internal void ApplyConfig()
        {
            _solver.okuk();
            _solver.okul();
            _solver.nokb.dndc(_view.bedq);
        }
        /// <summary>
        /// Origin is refreshed first, so any CenterOfMass notification comes before XglcConfig.
        /// </summary>
        private void OnFrameChanged(Type type, INode node, PropertyChangedEventArgs args)
        {
            UpdateOrigin();

            RaiseChanged("XglcConfig", typeof(IChannelBuilder));
        }

        /// <summary>
        /// CenterOfMass is raised only when some coordinate of the world anchor moves by more than
        /// 0.00001.
        /// </summary>
        private void UpdateOrigin()
        {
            var previous = Origin.sseb(); Origin = FrameTransform.ToGlobalPoint(_frame.Anchor, _position, _orientation);
            if (System.Math.Abs(previous[0] - Origin[0]) > 0.00001 | System.Math.Abs(previous[1] - Origin[1]) > 0.00001 | System.Math.Abs(previous[2] - Origin[2]) > 0.00001) RaiseChanged("CenterOfMass", typeof(IChannelBuilder));
        }
        /// <summary>
        /// Rotates by orientation[2] about −Y, then [1] about −X, then [0] about Z, and then adds
        /// the position. The rotations do not commute, so changing their order changes the result.
        /// </summary>
        private Point ToGlobal(Point local)
        {
            Vector3 vector = new Vector3(local[0], local[1], local[2]);
            AxisRotation first = new AxisRotation(new Vector3(0.0, -1.0, 0.0), _orientation[2]);
            AxisRotation second = new AxisRotation(new Vector3(-1.0, 0.0, 0.0), _orientation[1]);
            AxisRotation third = new AxisRotation(new Vector3(0.0, 0.0, 1.0), _orientation[0]);
            vector = first.xpcl(vector); vector = second.xpcl(vector); vector = third.xpcl(vector);
            vector = vector + new Vector3(_position[0], _position[1], _position[2]);
            return new Point(vector[0], vector[1], vector[2]);
        }

        internal Change CreateInitialCommand() { return new FinishChange(this); }
        /// <summary>
        /// Passes the frame subject's vvoi.Index to the solver's ypug.ktcs together with bedq.phhk;
        /// the frame calls this as its callback.
        /// </summary>
        private void SyncSelection()
        {
            _solver.nokb.ypug.ktcs(_view.bedq.phhk, _frame.Subject.vvoi.Index);
        }
    }
}
