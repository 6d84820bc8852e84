/*
 * Models an arrangement of boxes: each SoundSource in boxes has its renderer core at the same
 * index in boxCores, and AddBox and RemoveBox change both lists together. The pose of the whole
 * arrangement lives in egRotationCompensation. UpdateBox maps a box's Start through it and
 * combines the box's Finish with the chain's Inverse, writing the results into that box's core.
 * The Position and Extent setters change the chain and repeat this for every box, while
 * OnBoxChanged repeats it for one box, found by its Index. Cloning takes a snapshot of each core
 * and rebinds each cloned box to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using s3;
using Core;
using Geometry;
using s4ob;
using eaba;

namespace s4sogll {
    
    
    /// <summary>This soundsource</summary>
    /// <remarks>This is a GLL-soundsource that represents an arrangement of boxes in 3D-space.</remarks>
    public class SoundSceneModel : CloneableModel, IChangeNotifier, IPartBatch, IPositioned {
        
        /// <summary>egRotationCompensation</summary>
        /// <remarks>Holds the position and the rotation of the whole arrangement. The positions and orientations of the boxes are transformed by it before they are handed to the renderer cores.</remarks>
        private TransformChain egRotationCompensation;

        /// <summary>The loudspeaker system</summary>
        private LoudspeakerSystem system;

        /// <summary>ItemsAdded</summary>
        private BoxesChangedHandler itemsAdded;

        /// <summary>ItemsRemoved</summary>
        private BoxesChangedHandler itemsRemoved;

        /// <summary>Changed</summary>
        private PropertyChangedHandler changed;

        /// <summary>boxes</summary>
        /// <remarks>A list containing the boundary boxes as objects</remarks>
        private List<SoundSource> boxes = new List<SoundSource>();

        /// <summary>boxCores</summary>
        private List<IRendererCore> boxCores = new List<IRendererCore>();

        /// <remarks>Cloning constructor</remarks>
        internal SoundSceneModel() {
        }

        /// <summary>
        /// The chain starts from a new TransformStep and RotationMatrix, and this constructor
        /// always adds one box, named box 0, at the origin with zero angles. The events raised for
        /// that box reach no one, since nothing can have subscribed yet.
        /// </summary>
        internal SoundSceneModel(LoudspeakerSystem system) {
            this.system = system;
            egRotationCompensation = new TransformChain(new TransformStep(), new RotationMatrix());

            // appending a default box
            AddBox("box 0", new Vector3(0, 0, 0), new Duration(0, 0, 0), 0, 0);
        }

        /// <summary>BoxStates</summary>
        /// <returns>Returns the list containing the renderer cores of the boxes</returns>
        internal List<IRendererCore> BoxStates {
            // The live list, with the same indices as Parts; a caller that changes it also changes
            // this scene.
            get {
                return boxCores;
            }
        }

        /// <summary>Position</summary>
        /// <returns>Returns the position of the box</returns>
        public Vector3 Position {
            // Position is read from Forward2's ScaleX, ScaleY and ShearX, the same three values
            // the setter compares.
            get {
                return new Vector3(
                    egRotationCompensation.Forward2.ScaleX,
                    egRotationCompensation.Forward2.ScaleY,
                    egRotationCompensation.Forward2.ShearX
                    );
            }

            internal set {
                if (egRotationCompensation.Forward2.ScaleX != value[0] ||
                    egRotationCompensation.Forward2.ScaleY != value[1] ||
                    egRotationCompensation.Forward2.ShearX != value[2]
                    ) {
                    // Forward2 is replaced by a RotationMatrix built from the new point, then
                    // every core is updated before the events fire, so listeners see the updated
                    // cores.
                    egRotationCompensation.Forward2.CopyFrom(new RotationMatrix(new Point3(value[0], value[1], value[2])));

                    UpdateAllBoxes();

                    RaisePropertyChanged("Position", typeof(IPartBatch));
                    RaisePropertyChanged("Position", typeof(IPositioned));
                }
            }
        }

        /// <summary>Extent</summary>
        /// <returns>Returns the orientation of the box</returns>
        public Duration Extent {
            get {
                // The angles are not stored; they are derived from the Inverse matrix on each
                // read.
                Tuple<double, double, double> rotAngles = MatrixFactory.ToEulerAngles(egRotationCompensation.Inverse);
                return new Duration(rotAngles.Item1, rotAngles.Item2, rotAngles.Item3);
            }

            internal set {
                Tuple<double, double, double> actualRotAngles = MatrixFactory.ToEulerAngles(egRotationCompensation.Inverse);

                // The current angles are read back from a matrix, so they are compared with a
                // tolerance of 1e-8 rather than exactly. For example, a stored 0.5 that reads back
                // as 0.5000000001 and a new value of 0.5 count as equal, so nothing is written or
                // raised.
                if (Math.Abs(actualRotAngles.Item1 - value[0]) > 0.00000001 || Math.Abs(actualRotAngles.Item2 - value[1]) > 0.00000001 ||
                    Math.Abs(actualRotAngles.Item3 - value[2]) > 0.00000001) {
                    // Inverse receives the matrix for the new angles; UpdateAllBoxes then combines
                    // it again with every box's own Finish.
                    egRotationCompensation.Inverse.CopyFrom(MatrixFactory.FromEulerAngles(value[0], value[1], value[2]));

                    UpdateAllBoxes();

                    RaisePropertyChanged("Orientation", typeof(IPartBatch));
                    RaisePropertyChanged("Orientation", typeof(IPositioned));
                }
            }
        }

        /// <summary>Parts</summary>
        /// <returns>Returns a list containing the boundary boxes</returns>
        public IList<SoundSource> Parts {
            get {
                // The live list, not a copy; adding or removing through it skips AddBox and
                // RemoveBox, which keep boxCores and each Index in step.
                return this.boxes;
            }
        }

        /// <summary>Size</summary>
        /// <returns>Returns the number of boundary boxes</returns>
        public int Size {
            get {
                return this.boxes.Count;
            }
        }

        /// <summary>Weight</summary>
        /// <returns>Returns the sum of the scales of all boxes</returns>
        public double Weight {
            get {
                // Sums Record.Scale over all boxes; an empty scene gives 0.
                return boxes.Sum((box) => {
                    return box.Record.Scale;
                });
            }
        }

        /// <summary>ScheduleAt</summary>
        /// <param name="position"/>
        /// <returns/>
        public IBoxView ScheduleAt(Vector3 position) {
            // Like the other edit factories here, this returns an edit holding the value and this
            // scene without changing anything yet.
            return new OffsetEdit(position, this);
        }

        /// <summary>ScheduleWithin</summary>
        /// <param name="orientation"/>
        /// <returns/>
        public IBoxView ScheduleWithin(Duration orientation) {
            return new RotationEdit(orientation, this);
        }

        /// <summary>Unbind</summary>
        /// <param name="index"/>
        /// <returns/>
        public IBoxView Unbind(int index) {
            return new SelectIndexEdit(index, this);
        }

        /// <summary>Compose</summary>
        /// <param name="name"/>
        /// <returns/>
        public IBoxView Compose(string name, Vector3 start, Duration finish, double low = 0, double high = 0) {
            // low and high default to 0, as for the default box the constructor adds.
            return new ConfigureEdit(name, start, finish, low, high, this);
        }

        /// <summary>
        /// Lock-free accessor: it reads the field, builds the new delegate, and stores it with
        /// CompareExchange only if the field is unchanged; otherwise it retries, so handlers added
        /// at the same time on other threads are not lost. ItemsRemoved and Changed use the same
        /// loop.
        /// </summary>
        public event BoxesChangedHandler ItemsAdded {
            add {
                BoxesChangedHandler handler = itemsAdded;
                BoxesChangedHandler assumed;
                do {
                    assumed = handler;
                    BoxesChangedHandler newValue = (BoxesChangedHandler) System.Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref itemsAdded, newValue, assumed);
                } while ((object) handler != (object) assumed);
            }
            remove {
                BoxesChangedHandler handler = itemsAdded;
                BoxesChangedHandler assumed;
                do {
                    assumed = handler;
                    BoxesChangedHandler newValue = (BoxesChangedHandler) System.Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref itemsAdded, newValue, assumed);
                } while ((object) handler != (object) assumed);
            }
        }

        public event BoxesChangedHandler ItemsRemoved {
            add {
                BoxesChangedHandler handler = itemsRemoved;
                BoxesChangedHandler assumed;
                do {
                    assumed = handler;
                    BoxesChangedHandler newValue = (BoxesChangedHandler) System.Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref itemsRemoved, newValue, assumed);
                } while ((object) handler != (object) assumed);
            }
            remove {
                BoxesChangedHandler handler = itemsRemoved;
                BoxesChangedHandler assumed;
                do {
                    assumed = handler;
                    BoxesChangedHandler newValue = (BoxesChangedHandler) System.Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref itemsRemoved, newValue, assumed);
                } while ((object) handler != (object) assumed);
            }
        }

        public event PropertyChangedHandler Changed {
            add {
                PropertyChangedHandler handler = changed;
                PropertyChangedHandler assumed;
                do {
                    assumed = handler;
                    PropertyChangedHandler newValue = (PropertyChangedHandler) System.Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref changed, newValue, assumed);
                } while ((object) handler != (object) assumed);
            }
            remove {
                PropertyChangedHandler handler = changed;
                PropertyChangedHandler assumed;
                do {
                    assumed = handler;
                    PropertyChangedHandler newValue = (PropertyChangedHandler) System.Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref changed, newValue, assumed);
                } while ((object) handler != (object) assumed);
            }
        }

        public IEnumerable<IChangeNotifier> GetItems() {
            // Returns a new list of the current boxes, so later adds or removes do not change what
            // was returned.
            return this.boxes.Cast<IChangeNotifier>().ToList();
        }

        /// <summary>
        /// These are the two types used in every RaisePropertyChanged call of this class.
        /// </summary>
        public IEnumerable<Type> GetNotifiedTypes() {
            return new List<Type>() { typeof(IPartBatch), typeof(IPositioned) };
        }

        /// <summary>LockForCloneImpl</summary>
        /// <remarks/>
        protected override void LockForCloneImpl() {
            // Each box is locked; the cores and the chain are not.
            foreach (SoundSource box in this.boxes) {
                box.LockForClone();
            }
        }

        /// <summary>UnlockAfterCloneImpl</summary>
        /// <remarks/>
        protected override void UnlockAfterCloneImpl() {
            foreach (SoundSource box in this.boxes) {
                box.UnlockAfterClone();
            }
        }

        /// <summary>GetEmptyClone</summary>
        /// <remarks/>
        /// <returns/>
        protected override object GetEmptyClone() {
            // Returns an unfilled instance: boxes and boxCores start as empty lists, and the other
            // fields stay null until FillEmptyClone runs.
            return new SoundSceneModel();
        }

        /// <summary>FillEmptyClone</summary>
        /// <remarks/>
        /// <param name="clone">clone</param>
        /// <param name="cloneMap">cloneMap</param>
        protected override void FillEmptyClone(object clone, IDictionary<CloneKey, object> cloneMap) {
            SoundSceneModel n = clone as SoundSceneModel;
            n.system = this.system;
            // The clone gets a new chain whose Forward2 and Inverse are filled through CopyFrom
            // from matrices built from this scene's, rather than sharing this scene's chain.
            n.egRotationCompensation = new TransformChain();
            n.egRotationCompensation.Forward2.CopyFrom(new RotationMatrix(this.egRotationCompensation.Forward2));
            n.egRotationCompensation.Inverse.CopyFrom(new TransformStep(this.egRotationCompensation.Inverse));

            n.boxes = new List<SoundSource>();
            n.boxCores = new List<IRendererCore>();

            // The loop runs over boxes.Count and reads boxCores at the same index, so it relies on
            // both lists having the same length.
            for (int i = 0; i < boxes.Count; i++) {
                // Each cloned box is paired with a snapshot of its core, rebound to that
                // snapshot's first hdgw entry and subscribed to the clone's handler, so the
                // clone's updates and events stay within the clone.
                n.boxCores.Add(this.boxCores[i].Snapshot());

                n.boxes.Add(this.boxes[i].Clone(cloneMap) as SoundSource);
                n.boxes[i].ReplaceSettings(n.boxCores[i].fykx.memf.hdgw[0]);
                n.boxes[i].Changed += n.OnBoxChanged;
            }
        }

        /// <summary>RaisePropertyChanged</summary>
        /// <remarks>This should be called when a property is changed
        /// Example Orientation</remarks>
        /// <param name="propertyName">propertyName</param>
        /// <param name="type">type</param>
        protected void RaisePropertyChanged(string propertyName, Type type) {
            // Copying the handler to a local first means that a handler removed on another thread
            // between the check and the call cannot leave a null to invoke.
            PropertyChangedHandler handler = this.changed;

            if (handler != null) {
                handler(type, this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>RaiseItemsAdded</summary>
        /// <remarks>This should be called when boxes are added</remarks>
        /// <param name="sender">sender</param>
        /// <param name="items">items</param>
        protected void RaiseItemsAdded(IChangeNotifier sender, IEnumerable<IChangeNotifier> items) {
            BoxesChangedHandler handler = this.itemsAdded;

            if (handler != null) {
                handler(sender, items);
            }
        }

        /// <summary>RaiseItemsRemoved</summary>
        /// <remarks>This should be called when boxes are removed</remarks>
        /// <param name="sender">sender</param>
        /// <param name="items">items</param>
        protected void RaiseItemsRemoved(IChangeNotifier sender, IEnumerable<IChangeNotifier> items) {
            BoxesChangedHandler handler = this.itemsRemoved;

            if (handler != null) {
                handler(sender, items);
            }
        }

        /// <summary>RemoveBox</summary>
        /// <remarks>Removes a box</remarks>
        /// <param name="index">index</param>
        internal void RemoveBox(int index) {
            // The list is built before removal so the event can still carry the removed box; an
            // index out of range throws here, before anything has changed.
            List<IChangeNotifier> removed = new List<IChangeNotifier>() { this.boxes[index] };
            // Unsubscribing stops the removed box from triggering UpdateBox with an index that no
            // longer fits.
            this.boxes[index].Changed -= this.OnBoxChanged;
            this.boxes.RemoveAt(index);
            this.boxCores.RemoveAt(index);
            // Renumbering keeps each Index equal to its list position, which OnBoxChanged relies
            // on to find the core. Removing index 1 from boxes 0, 1 and 2 gives the old box 2 the
            // Index 1.
            for (int b = 0; b < this.boxes.Count; b++) {
                this.boxes[b].Index = b;
            }

            // ItemsRemoved fires only after both lists and all indices have been updated; the
            // count and list changes follow.
            this.RaiseItemsRemoved(this, removed);

            this.RaisePropertyChanged("NumberOfBoxes", typeof(IPartBatch));
            this.RaisePropertyChanged("Boxes", typeof(IPartBatch));
        }

        /// <summary>AddBox</summary>
        /// <remarks>Adds a box</remarks>
        /// <param name="name"></param>
        internal void AddBox(string name, Vector3 start, Duration finish, double low, double high) {
            // The core is fully set up with ahtk, cmmh, cmmi and ahtl before the box is created,
            // since the box is bound to the core's first hdgw entry.
            IRendererCore boxCore = new IRendererCore();
            boxCore.fykx.ahtk(system.Definition);
            boxCore.cmmh();
            boxCore.cmmi();
            boxCore.fykx.ahtl(system.Definition);
            // The core is added first, at index boxes.Count, which is the same index the new box
            // is given below: with two boxes, both go to index 2.
            boxCores.Add(boxCore);

            SoundSource newBox = new SoundSource(LogLevel.Debug, this.boxes.Count, system.Transducers, boxCore.fykx.memf.hdgw[0], system.Definition, false);
            newBox.Start = start;
            newBox.Finish = finish;
            newBox.Low = low;
            newBox.High = high;
            this.boxes.Add(newBox);
            // UpdateBox uses newBox.Index, which must equal the box's list position, to write the
            // transformed pose into the matching core.
            this.UpdateBox(newBox.Index);

            // The box is subscribed only after Start, Finish, Low and High are set and the core is
            // updated, so change events from those setters do not reach OnBoxChanged.
            newBox.Changed += this.OnBoxChanged;

            var added = new List<IChangeNotifier>() { newBox };
            // ItemsAdded fires after the box and its core are in place, followed by the count and
            // list changes.
            this.RaiseItemsAdded(this, added);

            this.RaisePropertyChanged("NumberOfBoxes", typeof(IPartBatch));
            this.RaisePropertyChanged("Boxes", typeof(IPartBatch));
        }

        /// <summary>UpdateAllBoxes</summary>
        /// <remarks>Changes all Boxes</remarks>
        private void UpdateAllBoxes() {
            // The loop runs over boxCores and reads boxes at the same index, so both lists must
            // have the same length.
            for (int a = 0; a < boxCores.Count; a++) {
                Point3 posVector = new Point3(boxes[a].Start[0], boxes[a].Start[1], boxes[a].Start[2]);
                // Example: if the chain leaves points unchanged, a box Start of (1, 0, 0) becomes
                // the core Position (1, 0, 0).
                Point3 rotatedPosVector = egRotationCompensation.Forward(posVector);

                boxCores[a].fykx.Position = new Vector3(
                    rotatedPosVector[0],
                    rotatedPosVector[1],
                    rotatedPosVector[2]
                );

                IMutableFrame orientation = MatrixFactory.FromEulerAngles(boxes[a].Finish[0], boxes[a].Finish[1], boxes[a].Finish[2]);
                // The box's own rotation is combined with the arrangement rotation held in
                // Inverse, and the product is turned back into Euler angles for the core.
                Tuple<double, double, double> newOrientation = MatrixFactory.ToEulerAngles(TransformStep.Multiply(egRotationCompensation.Inverse, orientation));

                boxCores[a].fykx.Orientation = new Duration(
                    newOrientation.Item1,
                    newOrientation.Item2,
                    newOrientation.Item3
                );
            }
        }

        /// <summary>UpdateBox</summary>
        /// <remarks>Changes a single Box</remarks>
        /// <param name="index"></param>
        private void UpdateBox(int index) {
            // The same mapping as one pass of UpdateAllBoxes, for a single index; an index outside
            // either list throws.
            Point3 posVector = new Point3(boxes[index].Start[0], boxes[index].Start[1], boxes[index].Start[2]);
            Point3 rotatedPosVector = egRotationCompensation.Forward(posVector);

            boxCores[index].fykx.Position = new Vector3(
                rotatedPosVector[0],
                rotatedPosVector[1],
                rotatedPosVector[2]
            );

            IMutableFrame orientation = MatrixFactory.FromEulerAngles(boxes[index].Finish[0], boxes[index].Finish[1], boxes[index].Finish[2]);
            Tuple<double, double, double> newOrientation1 = MatrixFactory.ToEulerAngles(
                            TransformStep.Multiply(egRotationCompensation.Inverse, orientation));

            boxCores[index].fykx.Orientation = new Duration(
                newOrientation1.Item1,
                newOrientation1.Item2,
                newOrientation1.Item3
            );
        }

        /// <summary>OnBoxChanged</summary>
        /// <remarks>Handles the changes of the boundary boxes</remarks>
        private void OnBoxChanged(Type type, IChangeNotifier sender, System.ComponentModel.PropertyChangedEventArgs args) {
            // Only these two property names move the core; every other change only raises
            // XglcConfig below.
            if (args.PropertyName == "PositionInSoundsystemCoordinates" || args.PropertyName == "OrientationInSoundsystemCoordinates") {
                IItemSource item = sender as IItemSource;
                // The sender's Index selects the core, so Index must match the box's list
                // position.
                this.UpdateBox(item.Index);
            }

            // Raised for every box change, including the two above, after the core has been
            // updated.
            this.RaisePropertyChanged("XglcConfig", typeof(IPartBatch));
        }

        /// <summary>RefreshBoxes</summary>
        /// <remarks>Re-Initializes all GLL objects</remarks>
        internal void RefreshBoxes() {
            // Reruns cmmi, cmmh and ahtl with the definition on every core; the boxes and the
            // chain are left as they are.
            foreach (IRendererCore boxCore in boxCores) {
                boxCore.cmmi();
                boxCore.cmmh();
                boxCore.fykx.ahtl(system.Definition);
            }
        }

        /// <summary>CreateSceneEdit</summary>
        /// <returns>Returns an edit that clears the scene</returns>
        internal IBoxView CreateSceneEdit() {
            // Returns an edit bound to this scene; nothing is cleared here.
            return new ClearEdit(this);
        }
    }
}
