/*
 * EventTrack and NamedTrack each wrap one Signal and raise Updated whenever its ValueChanged
 * fires. DeviceGroup subscribes to Updated on every item already in its three track collections,
 * on each item added later and on an optional outside collection. Each raise appends that item's
 * State id to Buffer, so Buffer is an ordered log in which one id can repeat. The ISourceSet
 * members give read-only views, and Quaternary builds a fresh combined list on every access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using SignalCore;

namespace SignalFilters
{
    /// <summary>A track of one value parameter; Updated follows the parameter's ValueChanged.</summary>
    public class EventTrack : IMeasurable
    {
        public EventTrack(Signal value)
        {
            Value = value;
            // The handler reads Updated when it runs, so subscribers added after construction are
            // still called.
            value.ValueChanged += () => Updated.SafeInvoke();
        }

        public Signal Value { get; }

        /// <summary>
        /// The interface reading is the parameter's current value, read on each access.
        /// </summary>
        double IValueReading.Value => Value.Value;

        /// <summary>
        /// Each track gets its own new id, which a DeviceGroup watching it logs to Buffer.
        /// </summary>
        public ObjectIdentity State { get; } = new ObjectIdentity();

        public event Action Updated;
    }

    /// <summary>A track of one magnitude parameter; Updated follows the parameter's ValueChanged.</summary>
    public class NamedTrack : IPrimarySource
    {
        public NamedTrack(Signal magnitude)
        {
            Magnitude = magnitude;
            magnitude.ValueChanged += () => Updated.SafeInvoke();
        }

        public Signal Magnitude { get; }

        double IMagnitudeReading.Magnitude => Magnitude.Value;

        public ObjectIdentity State { get; } = new ObjectIdentity();

        public event Action Updated;
    }

    /// <summary>
    /// A group of tracks: magnitude tracks, value tracks and filter parameter groups, all of them
    /// together, a selection of ids, and the ids of the items (of the group or of the shared
    /// notifier source) that raised Updated, in order.
    /// </summary>
    public class DeviceGroup : ISourceStore
    {
        public DeviceGroup(IObservableCollection<IObservable> notifiers)
        {
            // Property initializers run before this body, so the collections exist; because they
            // are still empty here, they get only the ItemsAdded handler.
            Watch(Primary);
            Watch(Secondary);
            Watch(Tertiary);
            if (notifiers != null)
            {
                Watch(notifiers);
            }
        }

        public SignalCore.Collection<IPrimarySource> Primary { get; } = new SignalCore.Collection<IPrimarySource>();

        public SignalCore.Collection<IMeasurable> Secondary { get; } = new SignalCore.Collection<IMeasurable>();

        public SignalCore.Collection<ISecondarySource> Tertiary { get; } = new SignalCore.Collection<ISecondarySource>();

        /// <summary>
        /// Cache is not watched: only Primary, Secondary, Tertiary and the notifiers feed Buffer.
        /// </summary>
        public Cache<ObjectIdentity> Cache { get; set; } = new Cache<ObjectIdentity>();

        public SignalCore.Buffer<ObjectIdentity> Buffer { get; } = new SignalCore.Buffer<ObjectIdentity>();

        PrimaryCollection<IMagnitudeReading> ISourceSet.Primary => Primary;

        PrimaryCollection<IValueReading> ISourceSet.Secondary => Secondary;

        PrimaryCollection<ILevelReading> ISourceSet.Tertiary => Tertiary;

        /// <summary>
        /// Builds a new snapshot each time, in the order Primary, Secondary, Tertiary; the
        /// notifiers are not in it.
        /// </summary>
        PrimaryCollection<IObservable> ISourceSet.Quaternary => new All(this);

        SecondaryBuffer<ObjectIdentity> ISourceSet.Buffer => Buffer;

        private void Watch<T>(IObservableCollection<T> items) where T : IObservable
        {
            foreach (T item in items)
            {
                // Each handler captures its own item, so every raise logs that item's id once.
                item.Updated += () => Buffer.Add(item.State);
            }
            items.ItemsAdded += added =>
            {
                foreach (T item in added)
                {
                    item.Updated += () => Buffer.Add(item.State);
                }
            };
        }

        private class All : PrimaryCollection<IObservable>
        {
            private readonly List<IObservable> items;

            public All(DeviceGroup group)
            {
                items = group.Primary.Cast<IObservable>().Concat(group.Secondary).Concat(group.Tertiary).ToList();
            }

            public int Count => items.Count;

            public IEnumerator<IObservable> GetEnumerator() => items.GetEnumerator();

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }
}
