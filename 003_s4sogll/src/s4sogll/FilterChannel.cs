/*
 * Binds one zone group to the shared BoxPool through two sub-models. One is an InternalFilterModel
 * built from the pool's state for the group's first code; the other is an ExternalFilterSource
 * whose key is read from the pool for that code. When either sub-model raises Changed, the channel
 * writes it back into the pool and then raises its own Changed. The internal filter is written per
 * code and the external one per alias product. Rebuilding a sub-model reports the old instance
 * through OuterChanged and the new one through InnerChanged. Rebind and the Context setter let the
 * owning group swap in a new pool or group.
 */
using System;
using System.Collections.Generic;

namespace s4sogll
{
    public class FilterChannel : s4ob.CloneableModel, s4ob.IChangeNotifier, ILayerNode
    {
        private s4sogll.IDataSet dataSet;
        private s4sogll.ExternalFilterSource externalFilter;
        private eaba.BoxPool boxPool;
        private s4sogll.IZoneGroup zoneGroup;
        private s4sogll.InternalFilterModel internalFilter;
        private event s4ob.BoxesChangedHandler innerChanged;
        private event s4ob.BoxesChangedHandler outerChanged;

        /// <summary>
        /// GetFilterTypes returns this list as it is, so every call hands out the same instance.
        /// </summary>
        private readonly List<Type> filterTypes = new List<Type>(new Type[] { typeof(s4sogll.ILayerNode) });

        private event s4ob.PropertyChangedHandler changed;

        private FilterChannel()
        {
        }

        /// <summary>
        /// The group needs at least one code, since both sub-models are set up from Codes[0].
        /// </summary>
        internal FilterChannel(eaba.BoxPool pool, s4sogll.IZoneGroup group, s4sogll.IDataSet data)
        {
            boxPool = pool;
            zoneGroup = group;
            dataSet = data;
            RebuildInternalFilter();
            externalFilter = new ExternalFilterSource();
            externalFilter.Key = boxPool.xfgm(zoneGroup.Codes[0]);
            externalFilter.Changed += this.OnExternalFilterChanged;
        }

        /// <summary>
        /// Replaces only the pool reference. The sub-models are not rebuilt, so they keep the state
        /// read from the previous pool until Rebind.
        /// </summary>
        internal eaba.BoxPool Context
        {
            set
            {
                boxPool = value;
            }
        }

        /// <summary>
        /// Head is the zone group, Footer the internal filter and Body the external filter. Each
        /// returns the current instance, which changes after a rebuild.
        /// </summary>
        public s4sogll.IZoneGroup Head
        {
            get
            {
                return zoneGroup;
            }
        }
        public s4sogll.ISegmentIndex Footer
        {
            get
            {
                return internalFilter;
            }
        }
        public s4sogll.ICoordinateSource Body
        {
            get
            {
                return externalFilter;
            }
        }
        public string Caption
        {
            get
            {
                return zoneGroup.Name;
            }
        }

        public event s4ob.BoxesChangedHandler InnerChanged
        {
            add
            {
                s4ob.BoxesChangedHandler oldDelegate;
                s4ob.BoxesChangedHandler currentDelegate = innerChanged;
                do
                {
                    oldDelegate = currentDelegate;
                    s4ob.BoxesChangedHandler newDelegate = (s4ob.BoxesChangedHandler)Delegate.Combine(oldDelegate, value);
                    currentDelegate = System.Threading.Interlocked.CompareExchange<s4ob.BoxesChangedHandler>(ref this.innerChanged, newDelegate, oldDelegate);
                }
                while (currentDelegate != oldDelegate);
            }
            remove
            {
                s4ob.BoxesChangedHandler oldDelegate;
                s4ob.BoxesChangedHandler currentDelegate = innerChanged;
                do
                {
                    oldDelegate = currentDelegate;
                    s4ob.BoxesChangedHandler newDelegate = (s4ob.BoxesChangedHandler)Delegate.Remove(oldDelegate, value);
                    currentDelegate = System.Threading.Interlocked.CompareExchange<s4ob.BoxesChangedHandler>(ref this.innerChanged, newDelegate, oldDelegate);
                }
                while (currentDelegate != oldDelegate);
            }
        }
        public event s4ob.BoxesChangedHandler OuterChanged
        {
            add
            {
                s4ob.BoxesChangedHandler oldDelegate;
                s4ob.BoxesChangedHandler currentDelegate = outerChanged;
                do
                {
                    oldDelegate = currentDelegate;
                    s4ob.BoxesChangedHandler newDelegate = (s4ob.BoxesChangedHandler)Delegate.Combine(oldDelegate, value);
                    currentDelegate = System.Threading.Interlocked.CompareExchange<s4ob.BoxesChangedHandler>(ref this.outerChanged, newDelegate, oldDelegate);
                }
                while (currentDelegate != oldDelegate);
            }
            remove
            {
                s4ob.BoxesChangedHandler oldDelegate;
                s4ob.BoxesChangedHandler currentDelegate = outerChanged;
                do
                {
                    oldDelegate = currentDelegate;
                    s4ob.BoxesChangedHandler newDelegate = (s4ob.BoxesChangedHandler)Delegate.Remove(oldDelegate, value);
                    currentDelegate = System.Threading.Interlocked.CompareExchange<s4ob.BoxesChangedHandler>(ref this.outerChanged, newDelegate, oldDelegate);
                }
                while (currentDelegate != oldDelegate);
            }
        }

        /// <summary>
        /// Lists the current sub-models; a list returned before a rebuild still holds the old
        /// instances.
        /// </summary>
        public IEnumerable<s4ob.IChangeNotifier> GetDependencies()
        {
            return new List<s4ob.IChangeNotifier> { internalFilter, externalFilter };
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
        public IEnumerable<Type> GetFilterTypes()
        {
            return filterTypes;
        }

        /// <summary>
        /// Replaces the internal filter using the pool's current state for the group's first code.
        /// </summary>
        private void RebuildInternalFilter()
        {
            if (internalFilter != null)
            {
                internalFilter.Changed -= this.OnInternalFilterChanged;
                // The old instance is unsubscribed first, so its later changes no longer write to
                // the pool, and is then handed to OuterChanged.
                this.RaiseOuterChanged(this, (new List<InternalFilterModel> { internalFilter })); // Vorinstanz weitermelden
            }
            var code = zoneGroup.Codes[0];
            // A null or empty internal name means no zone is selected, and the model gets a null
            // zone.
            var zoneKey = boxPool.InternalName(code);
            var zone = (!string.IsNullOrEmpty(zoneKey)) ? zoneGroup.Zones[zoneKey] : null;
            // Indexed codes give Descending and all others Ascending; WriteInternalFilter later
            // branches on this direction.
            var individual = (boxPool.IsIndexed(code));
            var direction = (individual) ? Direction.Descending : Direction.Ascending;
            internalFilter = new InternalFilterModel(zoneGroup, zone) { Forward = direction };
            // For an indexed code, each band's key is loaded from the pool using the band's
            // ByIndex key. This runs before the channel subscribes, so notifications raised while
            // loading cannot reach OnInternalFilterChanged and write back to the pool.
            if (individual)
            {
                foreach (var entry in internalFilter.ByIndex)
                {
                    var gain = boxPool.xfgn(entry.Key);
                    (entry.Value as FilterBand).Key = gain;
                }
            }
            internalFilter.Changed += this.OnInternalFilterChanged;
            RaiseInnerChanged(this, (new List<InternalFilterModel> { internalFilter }));
        }

        /// <summary>
        /// Follows the same replace-and-report steps as the internal filter; the new key is read
        /// from the pool for the first code.
        /// </summary>
        private void RebuildExternalFilter()
        {
            if (externalFilter != null)
            {
                externalFilter.Changed -= this.OnExternalFilterChanged;
                RaiseOuterChanged(this, (new List<ExternalFilterSource> { externalFilter })); // Vorinstanz weitermelden
            }
            externalFilter = new ExternalFilterSource();
            var code = zoneGroup.Codes[0];
            externalFilter.Key = boxPool.xfgm(code);
            externalFilter.Changed += this.OnExternalFilterChanged;
            RaiseInnerChanged(this, (new List<ExternalFilterSource> { externalFilter }));
        }


        /// <summary>
        /// Writes the internal filter into the pool for every code of the group.
        /// </summary>
        private void WriteInternalFilter()
        {
            var first = true;
            foreach (var code in zoneGroup.Codes)
            {
                switch (internalFilter.Forward)
                {
                    // Ascending clears the flag and resets each code's gain to a fresh BoxGain;
                    // only the first code gets a title and the rest get null. With codes 3 and 5,
                    // an enabled group and title T, code 3 gets false, a new gain and T, and code
                    // 5 gets false, a new gain and null. A disabled group writes an empty title
                    // instead of T.
                    case Direction.Ascending:
                        {
                            boxPool.xfgl(code, false);
                            boxPool.xfgn(code, new s3.BoxGain());
                            if (first)
                            {
                                var title = (zoneGroup.IsEnabled) ? internalFilter.Backward.Title : "";
                                boxPool.xfgl(code, title);
                                first = false;
                            }
                            else
                            {
                                boxPool.xfgl(code, null);
                            }
                            break;
                        }
                    // Descending sets the flag and writes each code's own band key, so ByIndex
                    // must hold a FilterBand under every code of the group.
                    case Direction.Descending:
                        {
                            boxPool.xfgl(code, true);
                            boxPool.xfgn(code, (internalFilter.ByIndex[code] as FilterBand).Key);
                            break;
                        }
                    // Any other direction value throws, so each new Direction member needs its own
                    // branch here.
                    default:
                        {
                            throw new NotImplementedException();
                        }
                }
            }
        }

        /// <summary>
        /// The key is written once per alias, at that alias's product index from the data set. The
        /// constructor and RebuildExternalFilter read it by the group's first code.
        /// </summary>
        private void WriteExternalFilter()
        {
            foreach (var alias in zoneGroup.Aliases)
            {
                var product = dataSet.ProductsByName[alias].Index;
                boxPool.xfgm(product, externalFilter.Key);
            }
        }

        /// <summary>
        /// The pool is written before Changed is raised, so listeners such as ChannelGroup see the
        /// updated pool.
        /// </summary>
        private void OnInternalFilterChanged(Type type, s4ob.IChangeNotifier sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            WriteInternalFilter();
            RaiseChanged("InternalFilter", typeof(ILayerNode));
        }
        private void OnExternalFilterChanged(Type type, s4ob.IChangeNotifier sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            WriteExternalFilter();
            RaiseChanged("ExternalFilter", typeof(ILayerNode));
        }

        protected override void LockForCloneImpl()
        {
            internalFilter.LockForClone();
            externalFilter.LockForClone();
        }

        protected override void UnlockAfterCloneImpl()
        {
            internalFilter.UnlockAfterClone();
            externalFilter.UnlockAfterClone();
        }

        protected override object GetEmptyClone()
        {
            return new FilterChannel();
        }

        /// <summary>
        /// The zone group and data set are shared. Both sub-models are cloned with the same clones
        /// map, and the clone's handlers are attached to the copies. The pool is not copied, so the
        /// clone has no pool until Context or Rebind sets one.
        /// </summary>
        protected override void FillEmptyClone(object target, IDictionary<s4ob.CloneKey, object> clones)
        {
            var clone = target as s4sogll.FilterChannel;
            clone.zoneGroup = zoneGroup;
            clone.internalFilter = internalFilter.Clone(clones) as s4sogll.InternalFilterModel;
            clone.internalFilter.Changed += clone.OnInternalFilterChanged;
            clone.externalFilter = externalFilter.Clone(clones) as s4sogll.ExternalFilterSource;
            clone.externalFilter.Changed += clone.OnExternalFilterChanged;
            clone.dataSet = dataSet;
        }

        private void RaiseChanged(string propertyName, Type type)
        {
            var handler = changed;
            handler?.Invoke(type, this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        private void RaiseInnerChanged(s4ob.IChangeNotifier sender, IEnumerable<s4ob.IChangeNotifier> items)
        {
            var handler = innerChanged;
            handler?.Invoke(sender, items);
        }
        private void RaiseOuterChanged(s4ob.IChangeNotifier sender, IEnumerable<s4ob.IChangeNotifier> items)
        {
            var handler = outerChanged;
            handler?.Invoke(sender, items);
        }

        /// <summary>
        /// The fields are replaced before both sub-models are rebuilt, so the rebuilds read the new
        /// pool and group. Each rebuild raises OuterChanged for the old instance and InnerChanged
        /// for the new one.
        /// </summary>
        internal void Rebind(eaba.BoxPool pool, s4sogll.IZoneGroup group, s4sogll.IDataSet data)
        {
            boxPool = pool;
            zoneGroup = group;
            dataSet = data;
            RebuildInternalFilter();
            RebuildExternalFilter();
        }
    }
}
