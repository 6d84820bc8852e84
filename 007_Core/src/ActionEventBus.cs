/*
 * Keeps parameterless handlers grouped by the SubscriberRegistry that owns them and runs them all
 * on Raise. Attach stores each delegate in the registry under a fresh UniqueId key and records
 * only that key in the registry's slot. Detach has the registry find and drop the key of an equal
 * delegate, and Raise reads the delegates back with Fetch. Slots refer to their registry weakly,
 * so each walk over the list also drops slots whose registry has been collected. Every registry
 * call here is made while the bus's SpinLock is held.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Core
{
    public class ActionEventBus
    {
        SpinLock spinLock;

        /// <summary>
        /// One slot per registry, in first-attach order, which is also the order Raise visits them
        /// in.
        /// </summary>
        LinkedList<HandlerSlot> slots = new LinkedList<HandlerSlot>();

        /// <summary>
        /// Caller must hold spinLock. It matches registries by reference and prunes dead slots on
        /// the way: for [A collected, B, C] and registry C it removes A, skips B and returns C,
        /// while an unknown registry gets a new empty slot at the end.
        /// </summary>
        private HandlerSlot GetOrCreateSlot(SubscriberRegistry registry)
        {
            var item = slots.First;
            while (item != null)
            {
                var subscriber = item.Value.Subscriber;
                if (subscriber == null)
                {
                    var next = item.Next;
                    slots.Remove(item);
                    item = next;
                    continue;
                }
                if (subscriber == registry)
                    return item.Value;
                item = item.Next;
            }

            var category = new HandlerSlot(registry);
            slots.AddLast(category);
            return category;
        }

        public void Attach(Action handler, SubscriberRegistry registry)
        {
            bool success = false;
            try
            {
                spinLock.Enter(ref success);
                var category = GetOrCreateSlot(registry);
                var eventId = new UniqueId();
                // The bus keeps only the key, so it holds neither the handler nor the registry
                // alive; attaching one handler twice stores two keys and runs it twice per Raise.
                registry.Store(handler, eventId.ULongId);
                category.Handles.AddLast(eventId.ULongId);
            }
            finally
            {
                if (success)
                    spinLock.Exit(false);
            }
        }

        public void Detach(Action handler, SubscriberRegistry registry)
        {
            bool success = false;
            try
            {
                spinLock.Enter(ref success);
                var item = slots.First;
                while (item != null)
                {
                    var subscriber = item.Value.Subscriber;
                    if (subscriber == null)
                    {
                        var next = item.Next;
                        slots.Remove(item);
                        item = next;
                        continue;
                    }

                    if (subscriber == registry)
                    {
                        var eventId = registry.Detach(handler, item.Value.Handles);
                        item.Value.Handles.Remove(eventId);
                        if (item.Value.Handles.Count == 0)
                            slots.Remove(item);
                        return;
                    }
                    item = item.Next;
                }
                // Reached when no live slot belongs to the registry, which includes a registry
                // whose handlers were all detached already.
                throw new Exception("Tried to detach unsubscribed event: " + handler);
            }
            finally
            {
                if (success)
                    spinLock.Exit(false);
            }
        }

        public void Raise()
        {
            bool success = false;
            var actions = new List<Action>();
            try
            {
                spinLock.Enter(ref success);
                var item = slots.First;
                while (item != null)
                {
                    var subscriber = item.Value.Subscriber;
                    if (subscriber == null)
                    {
                        var next = item.Next;
                        slots.Remove(item);
                        item = next;
                        continue;
                    }

                    foreach (var argument in item.Value.Handles)
                        actions.Add((Action)subscriber.Fetch(argument));
                    item = item.Next;
                }
            }
            finally
            {
                if (success)
                    spinLock.Exit(false);
            }
            // Delegates are invoked after the lock is released, from the list gathered above, so
            // handlers run outside the lock and any changes they make to the bus apply from the
            // next Raise.
            foreach (var action in actions)
                action();
        }

        private class HandlerSlot
        {
            WeakReference subscriberReference;
            LinkedList<ulong> handles;

            public SubscriberRegistry Subscriber => (SubscriberRegistry)subscriberReference.Target;
            public LinkedList<ulong> Handles
            {
                get { return handles; }
                private set { handles = value; }
            }

            public HandlerSlot(SubscriberRegistry registry)
            {
                subscriberReference = new WeakReference(registry);
                Handles = new LinkedList<ulong>();
            }
        }
    }
}
