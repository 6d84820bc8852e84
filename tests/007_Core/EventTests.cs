/*
 * Tests for the Core event types: action buses taking zero to four arguments, each handler
 * attached together with a SubscriberRegistry; an observable set that reports added and removed
 * items in batches; and a subscription set that runs callbacks keyed by item id. Each test builds
 * fresh objects, drives them by direct calls, and checks a list that the handlers write to. The
 * registry given at attach time decides how long a subscription lives: a handler whose registry is
 * no longer referenced is expected not to be called after a garbage collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Core;
using Xunit;

namespace Tests.Core
{
    public class EventTests
    {
        [Fact]
        public void EventBusesAttachRaiseDetach()
        {
            var registry = new SubscriberRegistry();
            var log = new List<string>();
            var bus0 = new ActionEventBus();
            var bus1 = new ActionEventBus2<int>();
            var bus2 = new ActionEventBus3<int, string>();
            var bus3 = new ActionEventBus4<int, string, double>();
            var bus4 = new ActionEventBus5<int, string, double, bool>();
            Action h0 = () => log.Add("0");
            Action<int> h1 = a => log.Add("1:" + a);
            bus0.Attach(h0, registry);
            bus1.Attach(h1, registry);
            bus2.Attach((a, b) => log.Add("2:" + a + b), registry);
            bus3.Attach((a, b, c) => log.Add("3:" + a + b + c), registry);
            bus4.Attach((a, b, c, d) => log.Add("4:" + a + b + c + d), registry);
            bus0.Raise();
            bus1.Raise(1);
            bus2.Raise(2, "x");
            bus3.Raise(3, "y", 0.5);
            bus4.Raise(4, "z", 1.5, true);
            // Each bus passes its arguments in order, and concatenation turns true into "True".
            Assert.Equal(new[] { "0", "1:1", "2:2x", "3:3y0.5", "4:4z1.5True" }, log);

            bus0.Detach(h0, registry);
            bus1.Detach(h1, registry);
            bus0.Raise();
            bus1.Raise(9);
            // The count stays at 5 because the two detached handlers are not called.
            Assert.Equal(5, log.Count);
            // detaching what is not attached is an error
            Assert.Throws<Exception>(() => bus0.Detach(h0, registry));
            // a handler may detach itself while the bus raises
            Action<int> once = null;
            // The variable is declared as null first so that the lambda can refer to itself.
            // Raise(5) logs "once" and detaches the handler, so Raise(6) adds nothing and the
            // count goes from 5 to 6.
            once = a => { log.Add("once"); bus1.Detach(once, registry); };
            bus1.Attach(once, registry);
            bus1.Raise(5);
            bus1.Raise(6);
            Assert.Equal(6, log.Count);
        }

        /// <summary>
        /// NoInlining keeps the new registry in a frame of its own, so no local of the calling test
        /// can keep it reachable when the collection runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void AttachWithShortLivedRegistry(ActionEventBus2<int> bus, List<int> seen)
        {
            bus.Attach(seen.Add, new SubscriberRegistry());
        }

        [Fact]
        public void DroppedSubscribersAreNotCalled()
        {
            var bus = new ActionEventBus2<int>();
            var seen = new List<int>();
            var kept = new SubscriberRegistry();
            bus.Attach(i => seen.Add(-i), kept);
            AttachWithShortLivedRegistry(bus, seen);
            // The second collection clears objects that only became unreachable after finalizers
            // ran. After that, only the handler whose registry is still held should log, giving
            // -7.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            bus.Raise(7);
            Assert.Equal(new[] { -7 }, seen);
            // This keeps the kept registry reachable until after Raise; without it the runtime may
            // treat the local as dead, and the first handler could be dropped as well.
            GC.KeepAlive(kept);
        }

        /// <summary>
        /// Each item is its own key, and its Id is what FindItem and the id-keyed subscriptions
        /// match against.
        /// </summary>
        class Item : IKeyedItem, IItemKey
        {
            public Item(ulong id) { Id = id; }
            public ulong Id { get; }
            public IItemKey Key => this;
        }

        [Fact]
        public void ObservableSetReportsBatches()
        {
            var set = new ObservableSet<int>();
            var added = new List<int[]>();
            var removed = new List<int[]>();
            set.ItemsAdded += items => added.Add(items.ToArray());
            set.ItemsRemoved += items => removed.Add(items.ToArray());
            set.Add(1);
            set.Add(new[] { 2, 3 });
            set.Remove(new[] { 1, 2 });
            set.Add(3);
            set.Remove(1);
            // Adding 3 again and removing the absent 1 produce no batch, so each list holds only
            // the batches of the first three calls.
            Assert.Equal(new[] { new[] { 1 }, new[] { 2, 3 } }, added);
            Assert.Equal(new[] { new[] { 1, 2 } }, removed);
            Assert.Equal(new[] { 3 }, set.ToArray());
        }

        [Fact]
        public void SubscriptionSetFiresSubscriptionsAndDependencies()
        {
            var set = new SubscriptionSet<Item>();
            var log = new List<string>();
            var batches = new List<int>();
            set.ItemsAdded += items => batches.Add(items.Count());
            // The subscription for id 5 runs when an item with that id arrives, and the dependency
            // runs when it leaves.
            set.AddSubscription(5, new Subscription(() => log.Add("appeared")));
            set.AddDependency(5, new Subscription(() => log.Add("gone")));
            var five = new Item(5);
            // AddRange reports its two items as one batch, which is why batches ends as { 2 }; the
            // later Add of item 7 is made after the assertion on batches.
            set.AddRange(new[] { new Item(4), five });
            Assert.Equal(new[] { "appeared" }, log);
            Assert.Same(five, set.FindItem(5).Value);
            Assert.True(set.FindItem(6).IsNull);
            set.Remove(five);
            Assert.Equal(new[] { "appeared", "gone" }, log);
            Assert.Equal(new[] { 2 }, batches);
            // an item is in the set at most once, and only items in it can be removed
            Assert.Throws<ArgumentException>(() => set.Add(set.First()));
            Assert.Throws<ArgumentException>(() => set.Remove(five));
            var unsubscribed = new Subscription(() => log.Add("unsubscribed"));
            set.AddSubscription(7, unsubscribed);
            // The removed subscription must not run when item 7 is added, so the log stays at two
            // entries.
            set.RemoveSubscription(7, unsubscribed);
            set.Add(new Item(7));
            Assert.Equal(2, log.Count);
        }
    }
}
