/*
 * Models one sound source whose variant is fixed at construction by its LogLevel: Info sources
 * take position and orientation from an ExtraBoxData, Warning sources choose a splay angle from a
 * list of (name, angle) pairs, and Trace and Debug sources start at zero. Internal setters and the
 * configuration methods change position, orientation, splay angle, data sets and gain, and write
 * the new values into the BoxPool, ExtraBoxData or ChannelGroup they mirror. RaiseChanged first
 * raises Changed with a property name and then runs the ActionMap entry for that name. Those
 * entries turn position, orientation, splay-angle and data-set changes into PriorityChanged with
 * rising priority. Moment is a cached global point that UpdateMoment recomputes from the current
 * record's Start, the position and the orientation. Cloning fills an empty instance field by
 * field, clones the ChannelGroup and subscribes the clone to it.
 */
using s3;
using s4ob;
using eaba;
using Core;
using System;
using System.Linq;
using s4sogll;
using System.Collections.Generic;

namespace s4sogll
{
    public class SoundSource : CloneableModel, IChangeNotifier, IItemSource
    {
        #region FIELDS 

        /// <summary>
        /// Maps property names passed to RaiseChanged to the handler that raises PriorityChanged;
        /// the keys must match those names exactly.
        /// </summary>
        private readonly ActionMap actions;

        /// <summary>
        /// Set only by the public constructor; it is handed to every ChannelGroup this source
        /// creates.
        /// </summary>
        private readonly ProjectModel project;

        /// <summary>
        /// Data sets this source may switch to, keyed by title; the Record setter accepts a value
        /// only if its Title is one of these keys.
        /// </summary>
        private Dictionary<string, IDataSet> records;

        /// <summary>
        /// Current data set; its Start feeds Moment and its Finish feeds AlternatePosition.
        /// </summary>
        private IDataSet record;

        /// <summary>
        /// Cached result of UpdateMoment; it is stale until that method runs after a geometry or
        /// record change.
        /// </summary>
        private Vector3 moment;

        private double high;

        /// <summary>
        /// Flips the sign of every splay angle in the line-array orientation search inside the
        /// Finish setter.
        /// </summary>
        private bool inverted;

        /// <summary>
        /// Mirrored into pool.pcya whenever the Low setter sees a different value.
        /// </summary>
        private double low;

        /// <summary>
        /// Required for Info sources and rejected for the others; Info setters copy position,
        /// orientation and type name into it.
        /// </summary>
        private ExtraBoxData boxData;

        /// <summary>
        /// Shared settings object that receives the splay angle, gain, data-set title and first
        /// route name.
        /// </summary>
        private BoxPool pool;

        /// <summary>
        /// Filter group built from pool, record and project; it is replaced whenever Record
        /// changes, and its Changed event is forwarded as "InputConfig".
        /// </summary>
        private ChannelGroup group;

        private Duration finish;

        private Vector3 start;

        /// <summary>
        /// Allowed (name, angle) choices; only Warning sources receive a non-empty list from the
        /// constructor.
        /// </summary>
        private Tuple<string, double>[] pairs;

        /// <summary>
        /// Selects the variant: Info is a box, Warning a line array, Trace and Debug single
        /// loudspeakers. IsInvalidConfiguration admits no other level.
        /// </summary>
        private LogLevel level;

        /// <summary>
        /// Currently chosen splay entry; the initializers leave it null for every level except
        /// Warning.
        /// </summary>
        private Tuple<string, double> pair;

        private Action<Priority> priorityChanged;

        private int index;

        //! Event Storage
        private BoxesChangedHandler boxSwapped;
        
        //! Event Storage
        private BoxesChangedHandler boxSwapping;
        
        //! Event Storage
        private PropertyChangedHandler changed;

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Computed like Moment but from record.Finish, and on every read instead of from a cache.
        /// </summary>
        internal Vector3 AlternatePosition
        {
            get
            {
                return CoordinateRotation.ToGlobalPoint(record.Finish, start, finish);
            }
        }

        #endregion

        #region CONSTRUCTORS

        private SoundSource()
        {
            #region Action Dictionaries 


            // Priorities rise with the impact of the change: position None, orientation Low, splay
            // angle Normal, data set High.
            this.actions = new ActionMap(null)
            {
                {
                    "PositionInSoundsystemCoordinates",
                    this.OnPositionChanged
                },
                {
                    "OrientationInSoundsystemCoordinates",
                    this.OnOrientationChanged
                },
                {
                    "SplayAngleRad",
                    this.OnSplayAngleChanged
                },
                {
                    "BoxTypeDefinition",
                    this.OnRecordChanged
                },
            };


            #endregion

            #region Init 

            // Defaults for the parameterless path used by GetEmptyClone; FillEmptyClone overwrites
            // these fields afterwards.
            this.start = new Vector3();
            this.finish = new Duration();

            this.low = 0d;
            this.high = 0d;

            this.records = new Dictionary<string, IDataSet>();

            this.pairs = new Tuple<string, double>[0];
            
            #endregion
        }

        internal SoundSource(LogLevel level, int index, IDictionary<string, IDataSet> records, BoxPool pool, ProjectModel project, bool inverted, ExtraBoxData boxData = null, IEnumerable<Tuple<string, double>> pairs = null) : this()
        {
            // Valid combinations: Trace or Debug with neither boxData nor pairs, Warning with
            // pairs only, Info with boxData only; any other level throws here.
            if (IsInvalidConfiguration(level, boxData, pairs))
            {
                throw new Exception("Fehler in Box()");
            }

            #region Argument-assisgnment

            this.pool = pool;
            this.boxData = boxData;
            this.level = level;

            this.inverted = inverted;

            // Materializing into an array lets the setters index the list and keeps it independent
            // of the caller's sequence.
            this.pairs = pairs == null ? new Tuple<string, double>[0] : pairs.ToArray();

            this.Index = index;

            #endregion

            #region Properties 

            // A new dictionary, so later changes to the caller's dictionary don't alter the
            // available data sets.
            this.records = new Dictionary<string, IDataSet>(records);

            // The pool's BoxType must be a key of records; otherwise the lookup below throws
            // KeyNotFoundException.
            string recordKey = this.pool.BoxType;

            this.record = records[recordKey];

            this.project = project;

            #endregion

            #region Initialize Filter 

            // The group is subscribed right away so filter changes surface as "InputConfig" from
            // the start.
            this.group = new ChannelGroup(this.pool, this.record, project);
            this.group.Changed += this.OnGroupChanged;

            #endregion

            #region Adjust Box

            // The level was checked by IsInvalidConfiguration, so the lookup below always finds an
            // initializer.
            Dictionary<LogLevel, Action> initializers = new Dictionary<LogLevel, Action>()
            {
                {
                    LogLevel.Info,
                    this.InitBox
                },
                {
                    LogLevel.Warning,
                    this.InitLineArray
                },
                {
                    LogLevel.Trace,
                    this.InitLoudspeaker
                },
                {
                    LogLevel.Debug,
                    this.InitLoudspeaker
                },
            };

            // Must run before UpdateMoment, because InitBox loads the position and orientation
            // that Moment is computed from.
            initializers[this.level]();
            this.UpdateMoment();

            #endregion 
        }

        #endregion

        #region EVENTS

        //! Documentation in interface defined in SS4.Core
        public event Action<Priority> PriorityChanged
        {
            add
            {
                // Compare-and-swap retry: if another thread replaced the delegate between the read
                // and the exchange, the loop rebuilds the combination from the newer value, so no
                // subscription is lost.
                Action<Priority> current = this.priorityChanged;
                Action<Priority> expected;
                do
                {
                    expected = current;
                    Action<Priority> combined = (Action<Priority>)Delegate.Combine(expected, value);
                    current = System.Threading.Interlocked.CompareExchange<Action<Priority>>(
                        ref this.priorityChanged,
                        combined,
                        expected);
                } while (current != expected);
            }

            remove
            {
                // Same retry loop as add, using Delegate.Remove instead of Delegate.Combine.
                Action<Priority> current = this.priorityChanged;
                Action<Priority> expected;
                do
                {
                    expected = current;
                    Action<Priority> reduced = (Action<Priority>)Delegate.Remove(expected, value);
                    current = System.Threading.Interlocked.CompareExchange<Action<Priority>>(
                        ref this.priorityChanged,
                        reduced,
                        expected);
                } while (current != expected);
            }
        }


        #endregion

        #region ADDCHANGED METHODS

        //! Documentation in interface inherited from S4.Core
        public IBoxView SetStart(Vector3 value)
        {
            // These factory methods don't change the source; each returns an edit object that
            // holds the value and a reference to this source.
            return new PositionEdit(value, this);
        }

        //! Documentation in interface inherited from S4.Core
        public IBoxView SetFinish(Duration value)
        {
            return new DirectionEdit(value, this);
        }

        //! Documentation in interface inherited from S4.Core
        public IBoxView Append(Tuple<string, double> value)
        {
            return new NamedValueEdit(value, this);
        }

        //! Documentation in interface inherited from S4.Core
        public IBoxView SetRecord(IDataSet value)
        {
            return new SourceBindingEdit(value, this);
        }

        //! Documentation in interface inherited from S4.Core
        public IBoxView SetLow(double value)
        {
            return new ScalarTwoEdit(value, this);
        }

        //! Documentation in interface inherited from S4.Core
        public IBoxView SetHigh(double value)
        {
            return new ScalarOneEdit(value, this);
        }

        #endregion

        #region BOX SECTION 

        //! Documentation in interface defined in SS4.Core
        public Vector3 Moment
        {
            get 
            {
                // Returns the cached value; it reflects the last UpdateMoment call, not
                // necessarily the current record.
                return this.moment;
            }
        }

        //! Documentation in interface defined in SS4.Core
        public int Index
        {
            get 
            {
                return this.index;
            }

            // No change event is raised for an index change.
            internal set 
            {
                this.index = value;
            }
        }

        //! Documentation in interface defined in SS4.Core
        public Vector3 Start
        {
            get 
            {
                // Builds a new vector from the three components instead of handing out the stored
                // field.
                return new Vector3(
                    this.start[0],
                    this.start[1],
                    this.start[2]);
            }

            internal set 
            {
                // Only Debug and Info sources accept a new position; the other two valid levels
                // throw.
                switch (this.level)
                {
                    case LogLevel.Debug:
                        // Exact componentwise comparison, so an equal value changes nothing and
                        // raises no event.
                        if (
                            this.start[0] != value[0] ||
                            this.start[1] != value[1] ||
                            this.start[2] != value[2])
                        {
                            this.start = new Vector3(
                                value[0], 
                                value[1], 
                                value[2]);
                            // Moment is updated before RaiseChanged, so Changed handlers already
                            // read the new Moment.
                            this.UpdateMoment();
                            this.RaiseChanged("PositionInSoundsystemCoordinates");
                        }
                        break;
                    
                    case LogLevel.Info:
                        if (
                            this.start[0] != value[0] ||
                            this.start[1] != value[1] ||
                            this.start[2] != value[2])
                        {
                            // Info keeps the passed value itself, while boxData receives a
                            // separate component copy.
                            this.start = value;
                            this.UpdateMoment();

                            this.boxData.Position = new Vector3(
                                value[0],
                                value[1],
                                value[2]);
                            this.RaiseChanged("PositionInSoundsystemCoordinates");
                        }
                        break;

                    case LogLevel.Trace:
                        // Trace and Warning sources have fixed positions.
                        throw new Exception("Changing Box Position for SoundSources of type S4.SoundSources.GLL.Loudspeaker not allowed.");

                    case LogLevel.Warning:
                        throw new Exception("Changing Box Position for SoundSources of type S4.SoundSources.GLL.Linearray not allowed.");
                }
            }
        }

        //! Documentation in interface defined in SS4.Core
        public Duration Finish
        {
            get 
            {
                return new Duration(
                    this.finish[0],
                    this.finish[1],
                    this.finish[2]);
            }

            internal set 
            {
                // Debug and Info store the new orientation; Warning turns it into a splay-angle
                // choice instead.
                switch (this.level)
                {
                    case LogLevel.Debug:
                        if (this.finish[0] != value[0] ||
                            this.finish[1] != value[1] ||
                            this.finish[2] != value[2])
                        {
                            this.finish = new Duration(
                                value[0],
                                value[1],
                                value[2]);
                            this.RaiseChanged("OrientationInSoundsystemCoordinates");
                        }
                        break;
                    
                    case LogLevel.Info:
                        if (this.finish[0] != value[0] ||
                            this.finish[1] != value[1] ||
                            this.finish[2] != value[2])
                        {
                            this.finish = value;
                            this.UpdateMoment();

                            this.boxData.Orientation = new Duration(
                                value[0],
                                value[1],
                                value[2]);
                            this.RaiseChanged("OrientationInSoundsystemCoordinates");
                        }
                        break;

                    case LogLevel.Trace:
                        throw new Exception("Changing Box Orientation for SoundSources of type S4.SoundSources.Loudspeaker not allowed.");

                    case LogLevel.Warning:
                        // Special case of Linearray-Setting

                        // In this case, the new axial direction of the object must be found
                        // The new value is set to the combination of 
                        // {SplayAngle} {new Angle in possibleSplayAngles}
                        // to produce the direction most similar to the axial direction of the passed value

                        // Every candidate angle is tried and compared to the passed direction
                        // The combination with the smallest error will be selected
                        // Shape of the passed value is ignored

                        double target = value[1];

                        // Only the second component of the passed value counts, and finish itself
                        // is not changed. Example: finish[1] = 0.3, current angle 0.1, not
                        // inverted, pairs 0.0, 0.1, 0.2 and target 0.45 give candidates 0.2, 0.3,
                        // 0.4 and errors 0.25, 0.15, 0.05, so index 2 is chosen.
                        double smallestError = double.MaxValue;
                        int bestIndex = 0;
                        for (int i = 0;
                            i < this.pairs.Count();
                            i++)
                        {
                            // Removes the current splay angle from the present orientation and
                            // adds the candidate, with both signs flipped when inverted.
                            double candidate = this.finish[1] -
                                (this.pair.Item2*(this.inverted ? -1 : 1)) +
                                (this.pairs[i].Item2*(this.inverted ? -1 : 1));

                            // Because of Math.Min, error is below smallestError exactly when this
                            // candidate's distance is below the best distance so far.
                            double error = Math.Min(
                                smallestError, 
                                Math.Abs(candidate - target));
                            // The comparison is strict, so on a tie the earlier candidate is kept;
                            // an empty pairs list leaves bestIndex 0, and the array access after
                            // the loop then throws.
                            if (error < smallestError)
                            {
                                smallestError = error;
                                bestIndex = i;
                            }
                        }

                        // Use the leading angle that produces the smallest error
                        this.Pair = this.pairs[bestIndex];

                        break;
                }
            }
        }

        //! Documentation in SS4.Core.
        public Tuple<string, double> Pair
        {
            get 
            {
                // Only line arrays have a splay angle; every other level throws on read and on
                // write.
                switch (this.level)
                {
                    case LogLevel.Warning:
                        // Returns a new tuple with the same items.
                        return new Tuple<string, double>(
                            this.pair.Item1,
                            this.pair.Item2);

                    default:
                        throw new Exception("Property SplayAngle is only available for SoundSources of type S4.SoundSources.GLL.Linearray.");
                }
            }

            internal set 
            {
                switch (this.level)
                {
                    case LogLevel.Warning:
                        // Compares items, not references, so an equal tuple changes nothing; a
                        // null value throws when its items are read.
                        if (this.pair.Item1 != value.Item1 ||
                            this.pair.Item2 != value.Item2)
                        {
                            this.pair = new Tuple<string, double>(
                                value.Item1, 
                                value.Item2);

                            // The pool receives the angle before listeners are notified.
                            this.pool.SplayAngle = value.Item2;
                            // Through the action map this also raises PriorityChanged with Normal.
                            this.RaiseChanged("SplayAngleRad");
                        }
                        break;

                    default:
                        throw new Exception("Property SplayAngle is only available for SoundSources of type S4.SoundSources.GLL.Linearray.");
                }
            }
        }

        //! Documentation in interface defined in SS4.Core
        public IEnumerable<Tuple<string, double>> Pairs
        {
            get
            {
                if (this.level == LogLevel.Warning)
                {
                    // Returns the stored array itself, not a copy.
                    return this.pairs;

                }
                else
                {
                    throw new Exception("Property PossibleSplayAngles is only available for SOundSOurces of type S4.SOundSources.GLL.Linearray.");
                }
            }

            internal set 
            {
                if (this.level == LogLevel.Warning)
                {
                    Tuple<string, double>[] newPairs =
                        value.ToArray();

                    // The lists count as unchanged only if their lengths match and every pair
                    // matches position by position.
                    bool unchanged = this.pairs.Count() == newPairs.Count();
                    for (int i = 0; 
                        i < Math.Min(this.pairs.Count(), value.Count());
                        i++)
                    {
                        if (this.pairs[i].Item1 != newPairs[i].Item1 ||
                            this.pairs[i].Item2 != newPairs[i].Item2)
                        {
                            unchanged = false;
                        }
                    }

                    if (unchanged == false)
                    {
                        this.pairs = newPairs;
                        // The new list is stored and announced before the current angle is
                        // adjusted to it.
                        this.RaiseChanged("PossibleSplayAnglesRad");

                        // Option A: The current SplayAngle is no longer valid
                        // select element from new Set that is closest to current SplayAngle

                        double smallestDistance = double.MaxValue;
                        // Chooses the entry whose angle is closest to the current one; ties keep
                        // the earlier entry. Example: current 0.1 and new angles 0.0, 0.05, 0.15
                        // give distances 0.1, 0.05, 0.05, so 0.05 is chosen. An empty list makes
                        // the array access below throw after the new list is already stored.
                        int bestIndex = 0;
                        for (int i = 0;
                            i < this.pairs.Count();
                            i++)
                        {
                            double distance =
                                Math.Abs(this.pairs[i].Item2 - this.pair.Item2);

                            if (distance < smallestDistance)
                            {
                                smallestDistance = distance;
                                bestIndex = i;
                            }
                        }

                        // If the closest entry equals the current pair, the Pair setter sees no
                        // difference and raises nothing.
                        this.Pair = this.pairs[bestIndex];

                        // Option B: Current Linear Array does not support the current SplayAngle 
                        // set SplayAngle to 0, substitute by type
                        // This option is not supported because, after reconstruction from
                        // recorded logs, the setting for PossibleSplayAngles might be restored after 
                        // SplayAngle, making it very hard (I.e. impossible) 
                        // to preservate in all cases. This would occurr, for example, when
                        // an array with an extraordinary SplayAngle should be hidden, and the system
                        // would fail. A failing system is not acceptable 
                    }
                }
                else
                {
                    throw new Exception("Property PossibleSplayAngles is only available for SOundSOurces of type S4.SOundSources.GLL.Linearray.");
                }
            }
        }

        //! Documentation in interface defined in SS4.Core
        public Dictionary<string, IDataSet> Records
        {
            get 
            {
                // Hands out a copy, so callers can't change the internal dictionary.
                return new Dictionary<string, IDataSet>(this.records);
            }
            internal set 
            {
                // Only keys are compared: same count and every new key already present. Different
                // data sets under the same titles count as unchanged.
                bool unchanged = this.records.Keys.Count == value.Keys.Count;
                if (unchanged)
                {
                    int commonKeys = 
                        this.records.Keys.Intersect<string>(value.Keys).Count();
                    
                    // Example: current keys A and B with new keys A and C give equal counts but
                    // only one common key, so the set counts as changed.
                    unchanged &= commonKeys == value.Keys.Count;
                }

                if (unchanged == false)
                {
                    this.records = new Dictionary<string, IDataSet>(value);

                    // If the current data set's title is gone, the first entry of the new
                    // dictionary becomes current; an empty dictionary throws here.
                    if (this.records.ContainsKey(this.record.Title) == false)
                    {
                        // The Record change and its events happen before
                        // "AvailableBoxTypeDefinitions" is raised.
                        this.Record = 
                            this.records.Values.ElementAt(0);
                    }

                    this.RaiseChanged("AvailableBoxTypeDefinitions");
                }
            }
        }

        //! Documentation in interface defined in SS4.Core
        public IDataSet Record
        {
            get 
            {
                return this.record;
            }

            internal set 
            {
                // The check is by reference, so a different object with the same title still
                // counts as a change.
                if (object.ReferenceEquals(value, this.record) == false)
                {
                    // Only titles listed in records are accepted; otherwise the setter throws.
                    if (this.records.ContainsKey(value.Title))
                    {
                        this.record = value;

                        this.pool.xfgl(value.Title, value.Revision);

                        // The new record's first route name goes to the pool; a record without
                        // routes makes ElementAt throw.
                        this.pool.pcxz = this.record.RoutesByName.Keys.ElementAt(0);

                        // Only Info sources have a boxData to update.
                        if (this.level == LogLevel.Info)
                        {
                            this.boxData.TypeName =
                                this.record.Title;
                        }

                        // BoxSwapping carries the outgoing group, so subscribers can detach before
                        // it is replaced.
                        EventExtensions.Raise(
                            this.boxSwapping,
                            this,
                            new List<ChannelGroup>() { this.group });

                        // The filter group is rebuilt for the new record rather than rebound.
                        this.group = new ChannelGroup(this.pool, this.record, this.project);

                        // BoxSwapped carries the new group; the source's own handler is attached
                        // right after this event.
                        EventExtensions.Raise(
                            this.boxSwapped,
                            this, 
                            new List<ChannelGroup>() { this.group});

                        // Reinitialize events   
                        this.group.Changed += this.OnGroupChanged;

                        // Through the action map this also raises PriorityChanged with High.
                        this.RaiseChanged("BoxTypeDefinition");
                    }
                    else
                    {
                        throw new Exception("Atempting to set BoxTypeDefinition to a value that is not available for this Box");
                    }
                }
            }
        }

        //! Documentation in interface defined in SS4.Core
        public double Low
        {
            get 
            {
                return this.low;
            }

            internal set 
            {
                // Equal values are ignored, so no "Gain" event is raised for them.
                if (this.low != value)
                {
                    this.low = value;

                    this.pool.pcya = this.low;
                    this.RaiseChanged("Gain");    
                }
            }
        }

        //! Documentation in interface defined in SS4.Core
        public double High
        {
            get 
            {
                return this.high;
            }

            internal set
            {
                if (this.high != value)
                {
                    throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// Return the filters of this SoundSource
        /// </summary> 
        public IGroupSource Group
        {
            get
            {
                // Exposes the concrete ChannelGroup through the IGroupSource interface.
                return this.group;
            }
        }
        #endregion

        #region ADDUNCHANGED METHODS

        //! Documentation in interface inherited from S4.Core.
        public event BoxesChangedHandler BoxSwapped
        {
            add
            {
                // Same compare-and-swap subscription pattern as PriorityChanged.
                BoxesChangedHandler current = this.boxSwapped;
                BoxesChangedHandler expected;
                do
                {
                    expected = current;
                    BoxesChangedHandler combined = (BoxesChangedHandler)Delegate.Combine(expected, value);
                    current = System.Threading.Interlocked.CompareExchange<BoxesChangedHandler>(
                        ref this.boxSwapped,
                        combined,
                        expected);
                } while (current != expected);
            }

            remove
            {
                BoxesChangedHandler current = this.boxSwapped;
                BoxesChangedHandler expected;
                do
                {
                    expected = current;
                    BoxesChangedHandler reduced = (BoxesChangedHandler)Delegate.Remove(expected, value);
                    current = System.Threading.Interlocked.CompareExchange<BoxesChangedHandler>(
                        ref this.boxSwapped,
                        reduced,
                        expected);
                } while (current != expected);
            }
        }



        //! Documentation in interface inherited from S4.Core.
        public event BoxesChangedHandler BoxSwapping
        {
            add
            {
                // Same compare-and-swap subscription pattern as PriorityChanged.
                BoxesChangedHandler current = this.boxSwapping;
                BoxesChangedHandler expected;
                do
                {
                    expected = current;
                    BoxesChangedHandler combined = (BoxesChangedHandler)Delegate.Combine(expected, value);
                    current = System.Threading.Interlocked.CompareExchange<BoxesChangedHandler>(
                        ref this.boxSwapping,
                        combined,
                        expected);
                } while (current != expected);
            }

            remove
            {
                BoxesChangedHandler current = this.boxSwapping;
                BoxesChangedHandler expected;
                do
                {
                    expected = current;
                    BoxesChangedHandler reduced = (BoxesChangedHandler)Delegate.Remove(expected, value);
                    current = System.Threading.Interlocked.CompareExchange<BoxesChangedHandler>(
                        ref this.boxSwapping,
                        reduced,
                        expected);
                } while (current != expected);
            }
        }


        //! Documentation in interface inherited from S4.Core.
        public event PropertyChangedHandler Changed
        {
            add
            {
                // Same compare-and-swap subscription pattern as PriorityChanged.
                PropertyChangedHandler current = this.changed;
                PropertyChangedHandler expected;
                do
                {
                    expected = current;
                    PropertyChangedHandler combined = (PropertyChangedHandler)Delegate.Combine(expected, value);
                    current = System.Threading.Interlocked.CompareExchange<PropertyChangedHandler>(
                        ref this.changed,
                        combined,
                        expected);
                } while (current != expected);
            }

            remove
            {
                PropertyChangedHandler current = this.changed;
                PropertyChangedHandler expected;
                do
                {
                    expected = current;
                    PropertyChangedHandler reduced = (PropertyChangedHandler)Delegate.Remove(expected, value);
                    current = System.Threading.Interlocked.CompareExchange<PropertyChangedHandler>(
                        ref this.changed,
                        reduced,
                        expected);
                } while (current != expected);
            }
        }
        

        public IEnumerable<IChangeNotifier> GetChildItems()
        {
            // The filter group is the only child item.
            return new List<IChangeNotifier>()
                {
                    this.group
                };
        }


        public IEnumerable<Type> GetSupportedTypes()
        {
            return new List<Type>()
                {
                    typeof(IItemSource)
                };
        }
        #endregion

        #region InnerWorkings

        /// <summary>
        /// SoundSource is a Single Loudspeaker 
        /// </summary>
        private void InitLoudspeaker()
        {
            // Single loudspeakers start at the origin with zero orientation and no splay entry.
            this.start = new Vector3(0.0, 0.0, 0.0);
            this.finish = new Duration(0.0, 0.0, 0.0);
            this.pair = null;
        }

        /// <summary>
        /// SoundSource is a Linear Array 
        /// </summary>
        private void InitLineArray()
        {
            this.start = new Vector3(0.0, 0.0, 0.0);
            this.finish = new Duration(0.0, 0.0, 0.0);

            // Check if the SplayAngle of the underlying object is availalbe for this object 
            bool found = false;
            // The entry whose angle exactly equals pool.SplayAngle is chosen; floating-point
            // equality is exact, and if several match, the last one wins.
            for (int i = 0;
                i < this.pairs.Count();
                i++)
            {
                if (this.pairs[i].Item2 == this.pool.SplayAngle)
                {
                    this.pair = new Tuple<string, double>(
                        this.pairs[i].Item1,
                        this.pairs[i].Item2);
                    found = true;
                }
            }

            // Building a line array throws when the pool's angle is not in the list.
            if (!found)
            {
                throw new Exception();
            }
        }

        /// <summary>
        /// SoundSource is a Hybrid (Box SoundSource)
        /// </summary>
        private void InitBox()
        {
            // Box sources take their initial position and orientation as component copies from
            // boxData.
            this.start = new Vector3(
                this.boxData.Position[0], 
                this.boxData.Position[1], 
                this.boxData.Position[2]);

            this.finish = new Duration(
                this.boxData.Orientation[0],
                this.boxData.Orientation[1],
                this.boxData.Orientation[2]);
            this.pair = null;
        }

        /// <summary>
        /// Check if a valid configuration for LoudspeakerCompound has been passed
        /// </summary>
        private static bool IsInvalidConfiguration(LogLevel level, ExtraBoxData boxData, IEnumerable<Tuple<string, double>> pairs)
        {
            bool isLoudspeaker = level == LogLevel.Trace && boxData == null && pairs == null;
            bool isDebugSource = level == LogLevel.Debug && boxData == null && pairs == null;
            bool isLineArray = level == LogLevel.Warning && boxData == null && pairs != null;
            
            bool isBox = level == LogLevel.Info && boxData != null && pairs == null;

            // The non-short-circuit OR evaluates all four flags; at most one can be true, because
            // each requires a different level.
            return !(isLoudspeaker | isDebugSource | isLineArray | isBox);
        }


        /// <summary>
        /// EventHandler: Filter GainConfiguration has changed
        /// </summary>
        private void OnGroupChanged(Type type, IChangeNotifier sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // Any filter change is reported as "InputConfig".
            this.RaiseChanged("InputConfig");
        }

        /// <summary>
        /// Aktualisiere Vektor der momentanen Position
        /// </summary>
        private void UpdateMoment()
        {
            //! Translate this object to a new phantom object
            this.moment = CoordinateRotation.ToGlobalPoint(this.record.Start, this.start, this.finish);
        }

        //! Documentation in inherited from S3.Util.
        protected override void LockForCloneImpl()
        {
            // Cloning locks only the filter group; the source's own fields are copied without a
            // lock.
            this.group.LockForClone();
        }


        //! Documentation in inherited from S3.Util.
        protected override void UnlockAfterCloneImpl()
        {
            this.group.UnlockAfterClone();
        }


        //! Documentation in inherited from S3.Util.
        protected override object GetEmptyClone()
        {
            // Uses the private constructor, which builds a fresh action map bound to the clone's
            // own handlers.
            return new SoundSource();
        }


        //! Documentation in inherited from S3.Util.
        protected override void FillEmptyClone(
            object target,
            IDictionary<CloneKey, object> cloneMap)
        {
            // Event fields are not copied, so the clone starts without subscribers to Changed,
            // BoxSwapped, BoxSwapping or PriorityChanged.
            SoundSource clone = target as SoundSource;

            #region Fill-members

            clone.level = this.level;
            clone.Index = this.Index;

            // The pool and boxData objects are shared with the original, not cloned.
            clone.pool = this.pool;
            clone.boxData = this.boxData;

            clone.inverted = this.inverted;

            // start, finish and pair are assigned directly rather than rebuilt component by
            // component.
            clone.start = this.start;
            clone.finish = this.finish;

            clone.pair = this.pair;

            // The pairs array is shared with the original; both branches end with the same value
            // in clone.pairs.
            if (this.pairs != null)
            {
                clone.pairs = this.pairs;

            }
            else
            {
                clone.pairs = null;
            }

            // A new dictionary holding the same data sets; the current record is shared.
            clone.records = new Dictionary<string, IDataSet>(this.records);
            clone.record = this.record;

            clone.low = this.low;
            clone.high = this.high;

            // The group is cloned through cloneMap, and the clone then subscribes its own
            // OnGroupChanged to the copy.
            clone.group = 
                this.group.Clone(cloneMap) as ChannelGroup;
            clone.group.Changed += clone.OnGroupChanged;

            // Moment is copied rather than recomputed, so it matches the original's cached value.
            clone.moment = new Vector3(
                this.moment[0],
                this.moment[1],
                this.moment[2]);

            #endregion
        }

        #region Changed-Events

        private void RaiseChanged(string propertyName)
        {
            // External subscribers are notified first, with IItemSource as the type argument.
            EventExtensions.Raise(
                 this.changed,
                 typeof(IItemSource),
                 this,
                 new System.ComponentModel.PropertyChangedEventArgs(propertyName));

            // The priority handler for the same name runs after the Changed handlers.
            this.actions.GetAction(propertyName)();
        }

        #endregion

        #endregion
        
        /// <summary>
        /// Replaces the pool and hands it to the group without raising any change event.
        /// </summary>
        internal void ReplaceSettings(BoxPool newPool)
        {
            this.pool = newPool;
            this.group.ActiveState = this.pool;
        }
        /// <summary>
        /// Stores the layout only; position, orientation and Moment are not updated from it.
        /// </summary>
        internal void SetLayout(ExtraBoxData newBoxData)
        {
            this.boxData = newBoxData;
        }
        /// <summary>
        /// Only affects later splay-angle searches in the Finish setter; no event is raised.
        /// </summary>
        internal void SetInverted(bool newInverted)
        {
            this.inverted = newInverted;
        }
        internal void UpdateFromSettings(BoxPool newPool)
        {
            // The group is rebound only when a different pool object arrives, and it keeps the
            // current record.
            if (object.ReferenceEquals(this.pool, newPool) == false)
            {
                this.pool = newPool;
                this.group.Rebind(
                    this.pool,
                    this.record);
            }
            // Gain is read back from the pool every time; the Low setter raises "Gain" only if the
            // value differs.
            this.Low = this.pool.pcya;
        }
        /// <summary>
        /// The Start setter throws for Trace and Warning sources, so this method runs to its end
        /// only for Debug and Info sources.
        /// </summary>
        internal void ApplyConfiguration(BoxPool newPool, ExtraBoxData newBoxData, int newIndex, IDataSet newRecord)
        {
            // The group is rebound to newRecord, but only when the pool object changes.
            if (object.ReferenceEquals(this.pool, newPool) == false)
            {
                this.pool = newPool;
                this.group.Rebind(
                    this.pool,
                    newRecord);
            }
            this.Low = this.pool.pcya;
            this.boxData = newBoxData;
            // Start and Finish go through their setters, so they raise position and orientation
            // events and, for Info, write into the new boxData.
            this.Start = new Vector3(
                newBoxData.Position[0],
                newBoxData.Position[1],
                newBoxData.Position[2]);
            this.Finish = new Duration(
                newBoxData.Orientation[0],
                newBoxData.Orientation[1],
                newBoxData.Orientation[2]);
            this.Index = newIndex;

            // The record is set directly: it isn't checked against records, no box-swap events are
            // raised, and "BoxTypeDefinition" is raised even if the record is unchanged.
            this.record = newRecord;
            this.RaiseChanged("BoxTypeDefinition");

            // Needed because the setter calls above computed Moment with the previous record's
            // Start.
            this.UpdateMoment();
        }

        /// <summary>
        /// Pair and Pairs throw for every level except Warning, so this method is for line arrays.
        /// </summary>
        internal void LoadConfiguration(BoxPool newPool, int newIndex, IDictionary<string, IDataSet> newRecords, IEnumerable<Tuple<string, double>> newPairs, bool newInverted)
        {
            this.pool = newPool;
            // The pool's BoxType must be a key of newRecords; the group is rebound to that data
            // set rather than recreated.
            IDataSet poolRecord = newRecords[this.pool.BoxType];
            this.group.Rebind(
                this.pool,
                poolRecord);
            this.Low = this.pool.pcya;
            
            // The same key-only comparison as the Records setter, but the current record is
            // resolved from the pool's BoxType below rather than from the first entry.
            if(!(this.records.Keys.Count == newRecords.Keys.Count && this.records.Keys.Intersect<string>(newRecords.Keys).Count() == newRecords.Keys.Count))
            {
                this.records = new Dictionary<string, IDataSet>(newRecords);
                this.RaiseChanged("AvailableBoxTypeDefinitions");
            }
            // The record is replaced without box-swap events; only "BoxTypeDefinition" is raised.
            if (!object.ReferenceEquals(this.record, this.records[this.pool.BoxType]))
            {
                this.record = this.records[this.pool.BoxType];
                this.RaiseChanged("BoxTypeDefinition");
            }
            this.Index = newIndex;
            this.inverted = newInverted;

            // Finds the entry whose angle exactly equals the pool's splay angle; if several match,
            // the last one wins.
            Tuple<string, double> matchingPair = null;
            bool found = false;
            foreach (var candidate in newPairs)
            {
                if (candidate.Item2 == this.pool.SplayAngle)
                {
                    matchingPair = candidate;
                    found = true;
                }
                
            }
            if (found)
            {
                // Both items are compared; a change stores a copy and raises "SplayAngleRad".
                if (this.pair.Item1 != matchingPair.Item1 || this.pair.Item2 != matchingPair.Item2)
                {
                    this.pair = new Tuple<string, double>(
                        matchingPair.Item1,
                        matchingPair.Item2);
                    this.RaiseChanged("SplayAngleRad");
                }
            }
            else
            {
                // The method throws when no entry matches the pool's angle; by then pool, records,
                // record, index and inverted are already updated.
                throw new Exception();
            }

            // The pair was just set from newPairs, so the closest-angle search in the Pairs setter
            // finds distance zero and leaves the splay angle as it is.
            this.Pairs = newPairs;
        }
    
        /// <summary>
        /// Applies geometry without a level check and without updating boxData; Moment is
        /// recomputed at the end in every case.
        /// </summary>
        internal void UpdateGeometry(Vector3 newStart, Duration newFinish)
        {
            // 100 times double.Epsilon is still far below any practical distance, so any nonzero
            // difference counts as a move.
            if ((this.start - newStart).Magnitude > 100 * double.Epsilon)
            {
                this.start =
                    new Vector3(
                        newStart[0],
                        newStart[1],
                        newStart[2]);

                this.RaiseChanged("PositionInSoundsystemCoordinates");
            }

            // Orientation uses the squared component distance against the same threshold. Example:
            // old (0, 0, 0) and new (0, 0.001, 0) give 1e-6, which exceeds the threshold, so the
            // orientation is replaced.
            double squaredDistance = 0.0;
            for(int i = 0; i < 3; i++)
            {
                squaredDistance += Math.Pow(newFinish[i]-this.finish[i], 2);
            }
            if (squaredDistance > 100 * double.Epsilon)
            {
                this.finish =
                    new Duration(
                        newFinish[0],
                        newFinish[1],
                        newFinish[2]);

                this.RaiseChanged("OrientationInSoundsystemCoordinates");                
            }
            this.UpdateMoment();
        }
        
        /// <summary>
        /// Reached through the action map when "PositionInSoundsystemCoordinates" is raised.
        /// </summary>
        private void OnPositionChanged()
        {
            DelegateExtensions.SafeInvoke(this.priorityChanged, Priority.None);
        }

        /// <summary>
        /// Reached through the action map when "OrientationInSoundsystemCoordinates" is raised.
        /// </summary>
        private void OnOrientationChanged()
        {
            DelegateExtensions.SafeInvoke(this.priorityChanged, Priority.Low);
        }

        /// <summary>
        /// Reached through the action map when "SplayAngleRad" is raised.
        /// </summary>
        private void OnSplayAngleChanged()
        {
            DelegateExtensions.SafeInvoke(this.priorityChanged, Priority.Normal);
        }

        /// <summary>
        /// Reached through the action map when "BoxTypeDefinition" is raised, including from
        /// ApplyConfiguration and LoadConfiguration.
        /// </summary>
        private void OnRecordChanged()
        {
            DelegateExtensions.SafeInvoke(this.priorityChanged, Priority.High);
        }
    }
}
