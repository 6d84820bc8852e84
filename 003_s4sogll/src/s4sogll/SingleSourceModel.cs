/*
 * Wraps one renderer core and one SoundSource bound to the first hdgw entry of that core's
 * configuration, and presents them as a single positioned source. Position and orientation are
 * kept in fields and are written through to core.fykx only when a setter sees a different value.
 * After such a write, Changed is raised once for IPartSource and once for IPositioned. Data
 * exports the core's configuration as UTF-8 bytes; setting it imports bytes, switches the core to
 * them and refreshes the source. Cloning takes a snapshot of the core and rebinds the cloned
 * source to that snapshot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using s3;
using Core;
using s4ob;
using eaba;

namespace s4sogll {
	
	
	/// <summary>Sound source based on a single box</summary>
	/// <remarks></remarks>
	public class SingleSourceModel : CloneableModel, IChangeNotifier, IPartSource, IPositioned {
		
		/// <summary>soundSource</summary>
        /// <remarks>The single boundary box this source is based on</remarks>
		private SoundSource soundSource;

		/// <summary>core</summary>
		/// <remarks>The renderer core of the box</remarks>
		private IRendererCore core;

		/// <summary>Extent</summary>
        /// <remarks>The Orientation of the object</remarks>
		private Duration orientation;

		/// <summary>Position</summary>
		private Vector3 position;

		/// <summary>system</summary>
        /// <remarks>The loudspeaker system</remarks>
		private LoudspeakerSystem system;

		/// <summary>ItemsAdded</summary>
		private BoxesChangedHandler itemsAdded;

		/// <summary>ItemsRemoved</summary>
		private BoxesChangedHandler itemsRemoved;

		/// <summary>Changed</summary>
		private PropertyChangedHandler changed;

		/// <summary>
		/// Leaves every field null; only FillEmptyClone, reached through GetEmptyClone, fills them.
		/// </summary>
		internal SingleSourceModel() {
			// For cloning purpose
		}

		/// <summary>
		/// Initialize must run first, because the lines after it read Position, Orientation and
		/// memf from the core that it creates.
		/// </summary>
		internal SingleSourceModel(LoudspeakerSystem system) {
			this.system = system;
			this.Initialize();
			this.position = new Vector3(this.core.fykx.Position[0], this.core.fykx.Position[1], this.core.fykx.Position[2]);
			this.orientation = new Duration(this.core.fykx.Orientation[0], this.core.fykx.Orientation[1], this.core.fykx.Orientation[2]);
			// The source is bound to the first hdgw entry of the core's configuration, which is
			// why the Data setter and FillEmptyClone rebind it after that configuration changes.
			this.soundSource = new SoundSource(
				LogLevel.Trace,
				0,
				system.Transducers,
				core.fykx.memf.hdgw[0],
				this.system.Definition,
				false
			);

			// Any change in the source is passed on as an XglcConfig change; see OnSourceChanged.
			this.soundSource.Changed += this.OnSourceChanged;
		}

		/// <summary>
		/// Returns the live core, so changes made through it skip the checks and events of the
		/// Position and Extent setters.
		/// </summary>
		internal IRendererCore Core {
			get {
				return core;
			}
		}

		/// <summary>
		/// Returns an edit that holds the target position; this method does not change Position
		/// itself.
		/// </summary>
		public IBoxView ScheduleAt(Vector3 position) {
			return new LocationEdit(position, this);
		}

		public IBoxView ScheduleWithin(Duration orientation) {
			return new OrientationEdit(orientation, this);
		}

        public IBoxView Encode(byte[] data) {
            return new DataEdit(data, this);
        }

        /// <summary>Position</summary>
        /// <remarks>The Position of this Object</remarks>
        public Vector3 Position {
			get {
				// Hands out a new Vector3 built from the field, rather than the field itself.
				return new Vector3(this.position);
			}

			internal set {
				// Each component is compared exactly: setting (1, 2, 3) while (1, 2, 3) is stored
				// writes nothing and raises no event.
				if (this.position[0] != value[0] || this.position[1] != value[1] || this.position[2] != value[2]) {
					this.position = new Vector3(value[0], value[1], value[2]);
					// The core gets its own Vector3 built from the field, not the field instance.
					this.core.fykx.Position = new Vector3(this.position[0], this.position[1], this.position[2]);

					// One event for each type returned by GetNotifiedTypes.
					this.RaisePropertyChanged("Position", typeof(IPartSource));
					this.RaisePropertyChanged("Position", typeof(IPositioned));
				}
			}
		}

		/// <summary>Extent</summary>
        /// <remarks>The Orientation of the object</remarks>
		public Duration Extent {
			get {
				return new Duration(this.orientation);
			}

			internal set {
				// Same pattern as Position, but the events use the name Orientation although the
				// property is called Extent.
				if (this.orientation[0] != value[0] || this.orientation[1] != value[1] || this.orientation[2] != value[2]) {
					this.orientation = new Duration(value[0], value[1], value[2]);
					this.core.fykx.Orientation = new Duration(this.orientation[0], this.orientation[1], this.orientation[2]);

					this.RaisePropertyChanged("Orientation", typeof(IPartSource));
					this.RaisePropertyChanged("Orientation", typeof(IPositioned));
				}
			}
		}

		public IItemSource Source {
			get {
				return this.soundSource;
			}
		}

        /// <summary>Data</summary>
        /// <remarks>The exported configuration of the source</remarks>
        public byte[] Data {
			get {
                byte[] GenSystemConfig = new byte[0];

                MemoryStream writeStream = new MemoryStream();
                // UTF8Encoding(false) writes no byte-order mark, so the bytes begin directly with
                // the exported text.
                Encoding encoding = new UTF8Encoding(false);
                StreamWriter sw = new StreamWriter(writeStream, encoding);

                // Exports the system definition together with the core's memf configuration into
                // the writer; r is checked against 0 below.
                hddh r = atbq.fdkt(sw, this.system.Definition, this.core.fykx.memf);

                // The StreamWriter buffers text, so without this Flush, ToArray could miss the end
                // of the export.
                sw.Flush();
                GenSystemConfig = writeStream.ToArray();
                writeStream.Flush();

                // A failed export returns null instead of throwing, unlike the setter.
                if (r == 0) {
                    return GenSystemConfig;
				} else {
                    return null;
				}
			}

			internal set {
				// A null value makes the MemoryStream constructor throw before any import is
				// tried.
				StreamReader sr = new StreamReader(new MemoryStream(value));

                hddh r;
                atcj GenSystemMemento;
                hddi GenSystemConfig;

                try {
                    // Only the message of an import exception is kept in the new Exception.
                    r = atbq.fdkt(sr, system.Definition, out GenSystemMemento, out GenSystemConfig);
                } catch (Exception e) {
                    throw new Exception("EASE.Base.GLL.GenSystemConfigImEx.ImportFromStreamReader() failed: " + e.Message);
                }

                // The core and the source change only when the import returns 0 and the switch
                // reports success.
                if (r == 0) {

                    string message = "";
                    bool success;
                    try {
                        // Switches the core to the imported memento; when the result is false,
                        // message holds the reason.
                        success = core.fykx.ahtk(system.Definition, GenSystemMemento, out message);
                    } catch (Exception e) {
                        throw new Exception("EASE.Base.GLL.GenSystemInstance.TrySwitchToNewConfig() failed: " + e.Message);
                    }
					
                    if (!success) {
                        throw new Exception("EASE.Base.GLL.GenSystemInstance.TrySwitchToNewConfig() failed: " + message);
                    }
                    
                    // Boundary box auch wieder aktualisieren
                    soundSource.UpdateFromSettings(core.fykx.memf.hdgw[0]);

                    // Raised only after the switch has succeeded and the source has been refreshed
                    // from the new first hdgw entry.
                    this.RaisePropertyChanged("XglcConfig", typeof(IPartSource));

                } else {
                    // For a non-zero import result, the text in GenSystemConfig.wfod is appended
                    // to the message.
                    throw new Exception("EASE.Base.GLL.GenSystemConfigImEx.ImportFromStreamReader() failed. " + GenSystemConfig.wfod);
                }
			}
		}

        public double Weight {
            get {
                // The Record.Scale of the single source; SoundSceneModel sums the same value over
                // all its boxes.
                return soundSource.Record.Scale;
            }
        }

        /// <summary>
        /// Lock-free accessor: it reads the field, builds the combined delegate, and stores it with
        /// CompareExchange only if the field still holds what was read; otherwise it retries with
        /// the newer value, so handlers added at the same time on other threads are not lost.
        /// </summary>
        public event BoxesChangedHandler ItemsAdded {
			add {
				BoxesChangedHandler handler = itemsAdded;
				BoxesChangedHandler assumed;
				do {
					assumed = handler;
					BoxesChangedHandler newValue = (BoxesChangedHandler)System.Delegate.Combine(assumed, value);
					handler = System.Threading.Interlocked.CompareExchange(ref itemsAdded, newValue, assumed);
				} while ((object)handler != (object)assumed);
			}
			remove {
				BoxesChangedHandler handler = itemsAdded;
				BoxesChangedHandler assumed;
				do {
					assumed = handler;
					BoxesChangedHandler newValue = (BoxesChangedHandler)System.Delegate.Remove(assumed, value);
					handler = System.Threading.Interlocked.CompareExchange(ref itemsAdded, newValue, assumed);
				} while ((object)handler != (object)assumed);
			}
		}

		/// <summary>
		/// Same lock-free retry loop as ItemsAdded.
		/// </summary>
		public event BoxesChangedHandler ItemsRemoved {
			add {
				BoxesChangedHandler handler = itemsRemoved;
				BoxesChangedHandler assumed;
				do {
					assumed = handler;
					BoxesChangedHandler newValue = (BoxesChangedHandler)System.Delegate.Combine(assumed, value);
					handler = System.Threading.Interlocked.CompareExchange(ref itemsRemoved, newValue, assumed);
				} while ((object)handler != (object)assumed);
			}
			remove {
				BoxesChangedHandler handler = itemsRemoved;
				BoxesChangedHandler assumed;
				do {
					assumed = handler;
					BoxesChangedHandler newValue = (BoxesChangedHandler)System.Delegate.Remove(assumed, value);
					handler = System.Threading.Interlocked.CompareExchange(ref itemsRemoved, newValue, assumed);
				} while ((object)handler != (object)assumed);
			}
		}

		/// <summary>
		/// Same lock-free retry loop as ItemsAdded.
		/// </summary>
		public event PropertyChangedHandler Changed {
			add {
				PropertyChangedHandler handler = changed;
				PropertyChangedHandler assumed;
				do {
					assumed = handler;
					PropertyChangedHandler newValue = (PropertyChangedHandler)System.Delegate.Combine(assumed, value);
					handler = System.Threading.Interlocked.CompareExchange(ref changed, newValue, assumed);
				} while ((object)handler != (object)assumed);
			}
			remove {
				PropertyChangedHandler handler = changed;
				PropertyChangedHandler assumed;
				do {
					assumed = handler;
					PropertyChangedHandler newValue = (PropertyChangedHandler)System.Delegate.Remove(assumed, value);
					handler = System.Threading.Interlocked.CompareExchange(ref changed, newValue, assumed);
				} while ((object)handler != (object)assumed);
			}
		}

		public IEnumerable<IChangeNotifier> GetItems() {
			// Returns a new single-item list on each call, holding only the sound source.
			return new List<IChangeNotifier>() { this.soundSource };
        }

        /// <summary>
        /// These are the two types used in every RaisePropertyChanged call of this class.
        /// </summary>
        public IEnumerable<Type> GetNotifiedTypes() {
			return new List<Type>() { typeof(IPartSource), typeof(IPositioned) };
		}

		/// <summary>LockForCloneImpl</summary>
		/// <remarks>LockForCloneImpl</remarks>
		protected override void LockForCloneImpl() {
			// Locking is passed to the one sound source; nothing else is locked here.
			this.soundSource.LockForClone();
		}

		/// <summary>UnlockAfterCloneImpl</summary>
		/// <remarks>UnlockAfterCloneImpl</remarks>
		protected override void UnlockAfterCloneImpl() {
			this.soundSource.UnlockAfterClone();
		}

		/// <summary>GetEmptyClone</summary>
		/// <remarks>GetEmptyClone</remarks>
		protected override object GetEmptyClone() {
			// Returns an unfilled instance built by the parameterless constructor; FillEmptyClone
			// completes it.
			return new SingleSourceModel();
		}

		/// <summary>FillEmptyClone</summary>
		/// <remarks>FillEmptyClone</remarks>
		/// <param name="clone"/>
		/// <param name="cloneMap"/>
		protected override void FillEmptyClone(object clone, IDictionary<CloneKey, object> cloneMap) {
			// clone must be the object from GetEmptyClone; any other type leaves n null, and the
			// next line throws.
			SingleSourceModel n = clone as SingleSourceModel;

			n.system = this.system;
			// The clone gets the core's Snapshot() instead of the same core instance.
			n.core = this.core.Snapshot();

			n.position = new Vector3(this.position);
			n.orientation = new Duration(this.orientation);

			n.soundSource = this.soundSource.Clone(cloneMap) as SoundSource;

			// The clone subscribes to its own source, so changes in that source reach the clone's
			// Changed event.
			n.soundSource.Changed += n.OnSourceChanged;
			// Rebinds the cloned source to the first hdgw entry of the clone's core instead of the
			// original's.
			n.soundSource.ReplaceSettings(n.core.fykx.memf.hdgw[0]);

		}

		/// <summary>RaisePropertyChanged</summary>
		/// <remarks>This should be called when a property is changed</remarks>
		/// <param name="propertyName"/>
		/// <param name="type"/>
		protected void RaisePropertyChanged(string propertyName, Type type) {
			// Copying the handler to a local first means that a handler removed on another thread
			// between the check and the call cannot leave a null to invoke.
			PropertyChangedHandler handler = this.changed;

			if (handler != null) {
				handler(type, this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>Initialize</summary>
		/// <remarks/>
		private void Initialize() {
			// Creates the core and configures it with the system definition before RefreshState
			// runs.
			this.core = new IRendererCore();
			this.core.fykx.ahtk(this.system.Definition);
			this.RefreshState();
		}

		/// <summary>RefreshState</summary>
		/// <remarks/>
		internal void RefreshState() {
			// Runs cmmi, then ahtl with the definition, then cmmh on the core; other types in the
			// assembly can also call it to rerun this sequence.
			this.core.cmmi();
			this.core.fykx.ahtl(this.system.Definition);
			this.core.cmmh();
		}

		/// <summary>OnSourceChanged</summary>
		/// <remarks/>
		/// <param name="type"/>
		/// <param name="sender"/>
		/// <param name="args"/>
		/// <returns/>
		private void OnSourceChanged(Type type, IChangeNotifier sender, System.ComponentModel.PropertyChangedEventArgs args) {
			// Every change of the source, whatever its property, is reported as XglcConfig for
			// IPartSource only.
			this.RaisePropertyChanged("XglcConfig", typeof(IPartSource));
		}

		/// <summary>CreateSourceEdit</summary>
		/// <returns>Returns an edit that resets the source</returns>
		internal IBoxView CreateSourceEdit() {
            // Returns an edit bound to this model; nothing is reset here.
            return new ResetEdit(this);
		}
	}
}
