/*
 * Keeps a list of FilterChannel children in step with a selected input definition and a shared
 * BoxPool. Creating the group, or assigning Header, first writes the definition into the pool
 * through ConfigurePool and then builds one channel per definition child. Rebind swaps in a new
 * pool and data set and then either rebuilds the channels or rebinds them in place. The group
 * re-raises each channel's Changed event as an "Inputs" change of its own, and ChildrenReset and
 * ChildrenChanged announce the old and new channel sets. Cloning locks the channels, clones each
 * of them and wires the clone's handler to the cloned channels.
 */
using s4ob;
using System;
using System.Collections.Generic;
using System.Linq;

namespace s4sogll
{
    public class ChannelGroup : s4ob.CloneableModel, s4ob.IChangeNotifier, IGroupSource
    {
        private eaba.ProjectModel project;
        private s4sogll.IDataSet dataSet;
        private eaba.BoxPool boxPool;
        private IRegionInfo definition;
        private event s4ob.BoxesChangedHandler childrenChanged;
        private event s4ob.BoxesChangedHandler childrenReset;
        private event s4ob.PropertyChangedHandler changed;
        /// <summary>
        /// RebuildChannels rebuilds this list in place, and its order follows definition.Children.
        /// Rebind relies on that order to pair channels with children.
        /// </summary>
        private List<FilterChannel> channels = new List<FilterChannel>();

        private ChannelGroup()
        {
        }

        internal ChannelGroup(eaba.BoxPool pool, s4sogll.IDataSet data, eaba.ProjectModel projectModel)
        {
            channels = new List<FilterChannel>();
            dataSet = data;
            project = projectModel;
            boxPool = pool;
            // The pool's current pcxz value picks the starting definition from RoutesByName.
            definition = dataSet.RoutesByName[pool.pcxz];
            // The pool is configured before RebuildChannels because each new FilterChannel reads
            // its starting state (InternalName, IsIndexed, xfgm) from the pool.
            ConfigurePool(definition);
            RebuildChannels();
        }

        internal eaba.BoxPool ActiveState
        {
            set
            {
                // Swaps the pool for the group and every existing channel without reconfiguring
                // the pool or rebuilding channels, so the new pool is used as it stands.
                boxPool = value;
                foreach (var channel in channels)
                {
                    channel.Context = boxPool;
                }
            }
        }

        public s4ob.IBoxView Apply(IRegionInfo region)
        {
            return new ProfileAssignmentEdit(region, this);
        }

        public IRegionInfo Header
        {
            get
            {
                return definition;
            }
            internal set
            {
                // Interface references compare by identity, so assigning the same definition
                // instance does nothing and raises nothing. Any other instance reconfigures the
                // pool, rebuilds all channels and then raises Changed.
                if (definition == value)
                {
                    return;
                }
                definition = value;
                ConfigurePool(definition);
                RebuildChannels();
                RaiseChanged("InputConfigDefinition", typeof(IGroupSource));
            }
        }
        public IList<ILayerNode> Rows
        {
            get
            {
                // Returns a copy, so callers can't add or remove channels, but the channels inside
                // are the live instances.
                return new List<ILayerNode>(channels);
            }
        }

        public event s4ob.BoxesChangedHandler ChildrenChanged
        {
            add
            {
                // Lock-free subscription: the combined delegate is stored only if the field still
                // holds the value read. If another thread changed it in the meantime,
                // CompareExchange returns that newer value and the loop retries with it. Every
                // event accessor in these files works the same way.
                s4ob.BoxesChangedHandler oldDelegate;
                s4ob.BoxesChangedHandler currentDelegate = childrenChanged;
                do
                {
                    oldDelegate = currentDelegate;
                    s4ob.BoxesChangedHandler newDelegate = (s4ob.BoxesChangedHandler)Delegate.Combine(oldDelegate, value);
                    currentDelegate = System.Threading.Interlocked.CompareExchange<s4ob.BoxesChangedHandler>(ref this.childrenChanged, newDelegate, oldDelegate);
                }
                while (currentDelegate != oldDelegate);
            }
            remove
            {
                s4ob.BoxesChangedHandler oldDelegate;
                s4ob.BoxesChangedHandler currentDelegate = childrenChanged;
                do
                {
                    oldDelegate = currentDelegate;
                    s4ob.BoxesChangedHandler newDelegate = (s4ob.BoxesChangedHandler)Delegate.Remove(oldDelegate, value);
                    currentDelegate = System.Threading.Interlocked.CompareExchange<s4ob.BoxesChangedHandler>(ref this.childrenChanged, newDelegate, oldDelegate);
                }
                while (currentDelegate != oldDelegate);
            }
        }
        public event s4ob.BoxesChangedHandler ChildrenReset
        {
            add
            {
                s4ob.BoxesChangedHandler oldDelegate;
                s4ob.BoxesChangedHandler currentDelegate = childrenReset;
                do
                {
                    oldDelegate = currentDelegate;
                    s4ob.BoxesChangedHandler newDelegate = (s4ob.BoxesChangedHandler)Delegate.Combine(oldDelegate, value);
                    currentDelegate = System.Threading.Interlocked.CompareExchange<s4ob.BoxesChangedHandler>(ref this.childrenReset, newDelegate, oldDelegate);
                }
                while (currentDelegate != oldDelegate);
            }
            remove
            {
                s4ob.BoxesChangedHandler oldDelegate;
                s4ob.BoxesChangedHandler currentDelegate = childrenReset;
                do
                {
                    oldDelegate = currentDelegate;
                    s4ob.BoxesChangedHandler newDelegate = (s4ob.BoxesChangedHandler)Delegate.Remove(oldDelegate, value);
                    currentDelegate = System.Threading.Interlocked.CompareExchange<s4ob.BoxesChangedHandler>(ref this.childrenReset, newDelegate, oldDelegate);
                }
                while (currentDelegate != oldDelegate);
            }
        }

        public IEnumerable<s4ob.IChangeNotifier> GetChannelDependencies()
        {
            return new List<s4ob.IChangeNotifier>(channels);
        }

        public event s4ob.PropertyChangedHandler Changed
        {
            add
            {
                s4ob.PropertyChangedHandler oldDelegate;
                s4ob.PropertyChangedHandler currentDelegate = changed;
                do
                {
                    oldDelegate = currentDelegate;
                    s4ob.PropertyChangedHandler newDelegate = (s4ob.PropertyChangedHandler)Delegate.Combine(oldDelegate, value);
                    currentDelegate = System.Threading.Interlocked.CompareExchange<s4ob.PropertyChangedHandler>(ref this.changed, newDelegate, oldDelegate);
                }
                while (currentDelegate != oldDelegate);
            }
            remove
            {
                s4ob.PropertyChangedHandler oldDelegate;
                s4ob.PropertyChangedHandler currentDelegate = changed;
                do
                {
                    oldDelegate = currentDelegate;
                    s4ob.PropertyChangedHandler newDelegate = (s4ob.PropertyChangedHandler)Delegate.Remove(oldDelegate, value);
                    currentDelegate = System.Threading.Interlocked.CompareExchange<s4ob.PropertyChangedHandler>(ref this.changed, newDelegate, oldDelegate);
                }
                while (currentDelegate != oldDelegate);
            }
        }
        public IEnumerable<Type> GetChannelTypes()
        {
            return new List<Type>() { typeof(IGroupSource) };
        }

        private void OnChannelChanged(Type type, s4ob.IChangeNotifier sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // Every channel change, whatever its property, becomes one "Inputs" change tagged with
            // ChannelGroup's type, and the channel's own args are dropped.
            RaiseChanged("Inputs", typeof(ChannelGroup)); // Rekursions-Rückmeldung
        }

        /// <summary>
        /// Handlers of both events receive the live channels list, not a copy. The list passed to
        /// ChildrenReset is cleared right afterwards, so handlers must read it during the call
        /// rather than keep it.
        /// </summary>
        private void RebuildChannels()
        {
            foreach (var channel in channels) // Altes Array publizieren
            {
                // Unsubscribing the old channels stops them from raising Inputs changes on this
                // group after they are dropped.
                channel.Changed -= this.OnChannelChanged; // ... und Events abmelden
            }
            RaiseChildrenReset(this, channels);
            channels.Clear();
            // One channel per child of the current definition, in the same order; a definition
            // with no children leaves the group with no channels.
            foreach (var binding in definition.Children)
            {
                var channel = new FilterChannel(boxPool, binding as IZoneGroup, dataSet);
                channel.Changed += this.OnChannelChanged; // ... und Events anmelden
                channels.Add(channel);
            }
            RaiseChildrenChanged(this, channels); // Durchreichen der Event-Notification
        }

        /// <summary>
        /// Records the region's name in pcxz and passes the position of the route with that name to
        /// the project. It then sets the per-code values for each child.
        /// </summary>
        private void ConfigurePool(IRegionInfo region)
        {
            boxPool.pcxz = region.Name;

            // The position is the enumeration index of the matching route among
            // RoutesByName.Values, and Single throws if no route, or more than one, has that name.
            // With route names A, B, C and pcxz B, the index is 1.
            var index = dataSet.RoutesByName.Values.Select((route, position) => new { Wert = route.Name, Index = position }).Single(entry => entry.Wert == boxPool.pcxz).Index;
            project.ApplyInputConfig(boxPool, index);


            foreach (var binding in region.Children)
            {
                // Uses the first key in the child's zone enumeration order, or an empty string
                // when the child has no zones.
                var zoneKey = (binding.Zones.Keys.Count > 0) ? binding.Zones.Keys.ElementAt(0) : "";
                var first = true;
                // Each code gets xfgl(code, false); only the first code then also gets the zone
                // key, and the rest get null. With codes 4, 7, 9 and zone key Z, code 4 receives Z
                // while 7 and 9 receive null.
                foreach (var code in binding.Codes)
                {
                    boxPool.xfgl(code, false);
                    if (first)
                    {
                        boxPool.xfgl(code, zoneKey);
                        first = false;
                    }
                    else
                    {
                        boxPool.xfgl(code, null);
                    }
                }
            }
        }

        /// <summary>
        /// A different definition instance for the pool's pcxz means the channels are rebuilt. The
        /// same instance keeps the channel objects and rebinds each one to the child at the same
        /// position, so children and channels must still line up one to one. ConfigurePool is not
        /// called here.
        /// </summary>
        internal void Rebind(eaba.BoxPool pool, s4sogll.IDataSet data)
        {
            boxPool = pool;
            dataSet = data;
            var current = dataSet.RoutesByName[boxPool.pcxz];
            if (current != definition)
            {
                definition = current;
                RebuildChannels();
            }
            else
            {
                for (var i = 0; i < channels.Count; i++)
                {
                    channels[i].Rebind(boxPool, definition.Children.ToList()[i], dataSet);
                }
            }
        }

        /// <summary>
        /// Locking and unlocking cascade to every channel, so the whole subtree is held while it is
        /// cloned.
        /// </summary>
        protected override void LockForCloneImpl()
        {
            foreach (var channel in channels)
            {
                channel.LockForClone();
            }
        }

        protected override void UnlockAfterCloneImpl()
        {
            foreach (var channel in channels)
            {
                channel.UnlockAfterClone();
            }
        }

        protected override object GetEmptyClone()
        {
            return new ChannelGroup();
        }

        /// <summary>
        /// Definition, data set, project and pool are shared by reference; only the channels are
        /// cloned, using the same clones map. Subscribers of the source's events are not carried
        /// over. The clone's handler is attached after all channels are cloned, so it listens to
        /// the cloned channels, not the originals.
        /// </summary>
        protected override void FillEmptyClone(object target, IDictionary<s4ob.CloneKey, object> clones)
        {
            var clone = target as ChannelGroup;
            clone.definition = definition;
            clone.dataSet = dataSet;
            clone.project = project;
            clone.boxPool = boxPool;
            clone.channels = new List<FilterChannel>();
            foreach (var channel in channels)
            {
                clone.channels.Add(channel.Clone(clones) as FilterChannel);
            }
            foreach (var channel in clone.channels)
            {
                channel.Changed += clone.OnChannelChanged;
            }
        }

        /// <summary>
        /// The handler is copied to a local before the null check, so a concurrent unsubscribe
        /// can't clear it between the check and the call.
        /// </summary>
        private void RaiseChanged(string propertyName, Type type)
        {
            var handler = changed;
            handler?.Invoke(type, this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        private void RaiseChildrenChanged(s4ob.IChangeNotifier sender, IEnumerable<s4ob.IChangeNotifier> items)
        {
            var handler = childrenChanged;
            handler?.Invoke(sender, items);
        }
        private void RaiseChildrenReset(s4ob.IChangeNotifier sender, IEnumerable<s4ob.IChangeNotifier> items)
        {
            var handler = childrenReset;
            handler?.Invoke(sender, items);
        }
    }
}
