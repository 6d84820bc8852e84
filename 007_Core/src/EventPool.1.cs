/*
 * Four generic buses with the same flow as the parameterless one, passing one to four arguments to
 * every handler. Each keeps its own SpinLock and weakly referenced slot list. Attach stores
 * handlers in the caller's SubscriberRegistry under UniqueId keys, and Detach removes the first
 * equal delegate. Raise collects delegates under the lock and invokes them outside it with the
 * given arguments. A registry passed to several buses holds all their handlers in one dictionary;
 * each bus only fetches the keys recorded in its own slots, and the cast in Raise relies on those
 * keys holding its own delegate type.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Core
{
    /// <summary>
    /// Same flow as ActionEventBus with Action&lt;T1&gt; handlers; Raise forwards arg1 to each.
    /// </summary>
    public class ActionEventBus2<T1>
    {
        /// <summary>
        /// Held across every registry call in this class, so the order is always bus lock then
        /// registry lock, and the registry methods shown never call back into a bus.
        /// </summary>
        SpinLock spinLock;
        /// <summary>
        /// One slot per registry that still has handlers, in first-attach order; a slot is removed
        /// when Detach empties it or when its registry is found collected.
        /// </summary>
        LinkedList<HandlerSlot1Arg> slots = new LinkedList<HandlerSlot1Arg>();

        /// <summary>
        /// Caller must hold spinLock. The next node is saved before Remove because a removed
        /// LinkedListNode no longer links to its neighbours, so reading Next afterwards would end
        /// the walk early.
        /// </summary>
        private HandlerSlot1Arg GetOrCreateSlot(SubscriberRegistry registry)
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

            var category = new HandlerSlot1Arg(registry);
            slots.AddLast(category);
            return category;
        }

        public void Attach(Action<T1> handler, SubscriberRegistry registry)
        {
            bool success = false;
            try
            {
                spinLock.Enter(ref success);
                var category = GetOrCreateSlot(registry);
                var eventId = new UniqueId();
                // Store assigns by key and overwrites any entry already there, so each attachment
                // relies on its fresh key to stay separate from earlier ones.
                registry.Store(handler, eventId.ULongId);
                category.Handles.AddLast(eventId.ULongId);
            }
            finally
            {
                if (success)
                    spinLock.Exit(false);
            }
        }

        public void Detach(Action<T1> handler, SubscriberRegistry registry)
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
                        // Delegate Equals matches on method and target, so a delegate rebuilt from
                        // the same method group on the same object detaches the one attached
                        // earlier.
                        var eventId = registry.Detach(handler, item.Value.Handles);
                        item.Value.Handles.Remove(eventId);
                        if (item.Value.Handles.Count == 0)
                            slots.Remove(item);
                        return;
                    }
                    item = item.Next;
                }
                // Reached only when no live slot belongs to this registry; a registry whose slot
                // exists but lacks the handler throws from registry.Detach instead.
                throw new Exception("Tried to detach unsubscribed event: " + handler);
            }
            finally
            {
                if (success)
                    spinLock.Exit(false);
            }
        }

        public void Raise(T1 arg1)
        {
            bool success = false;
            // Stays empty when no live slot exists, in which case Raise invokes nothing.
            var pending = new List<Action<T1>>();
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
                        pending.Add((Action<T1>)subscriber.Fetch(argument));
                    item = item.Next;
                }
            }
            finally
            {
                if (success)
                    spinLock.Exit(false);
            }
            // Every handler gets the same arg1; if it is a reference type, changes made by one
            // handler are visible to the handlers after it.
            foreach (var action in pending)
                action(arg1);
        }

        private class HandlerSlot1Arg
        {
            /// <summary>
            /// Weak so the bus never keeps a registry alive; Target turns null once the registry is
            /// collected, and that null is what the walks test to prune the slot.
            /// </summary>
            WeakReference subscriberReference;
            LinkedList<ulong> handles;

            public SubscriberRegistry Subscriber => (SubscriberRegistry)subscriberReference.Target;
            public LinkedList<ulong> Handles
            {
                get { return handles; }
                private set { handles = value; }
            }

            public HandlerSlot1Arg(SubscriberRegistry registry)
            {
                subscriberReference = new WeakReference(registry);
                Handles = new LinkedList<ulong>();
            }
        }
    }


    /// <summary>
    /// Two-argument version; it differs only in the delegate type and in the arguments passed on in
    /// Raise.
    /// </summary>
    public class ActionEventBus3<T1, T2>
    {
        SpinLock spinLock;
        LinkedList<HandlerSlot2Arg> slots = new LinkedList<HandlerSlot2Arg>();

        /// <summary>
        /// For an unknown registry the new slot goes to the end, so handlers of a registry that
        /// attaches later are raised after those of registries already listed.
        /// </summary>
        private HandlerSlot2Arg GetOrCreateSlot(SubscriberRegistry registry)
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

            var category = new HandlerSlot2Arg(registry);
            slots.AddLast(category);
            return category;
        }

        public void Attach(Action<T1, T2> handler, SubscriberRegistry registry)
        {
            bool success = false;
            try
            {
                spinLock.Enter(ref success);
                var category = GetOrCreateSlot(registry);
                var eventId = new UniqueId();
                registry.Store(handler, eventId.ULongId);
                // Keys are appended, so Handles keeps attach order, and that is the order in which
                // one registry's handlers are raised.
                category.Handles.AddLast(eventId.ULongId);
            }
            finally
            {
                if (success)
                    spinLock.Exit(false);
            }
        }

        public void Detach(Action<T1, T2> handler, SubscriberRegistry registry)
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
                        // The registry walks Handles in attach order, so when one delegate was
                        // attached twice the earlier key is removed and the later attachment keeps
                        // running.
                        var eventId = registry.Detach(handler, item.Value.Handles);
                        item.Value.Handles.Remove(eventId);
                        // Dropping the emptied slot means the next Attach for this registry
                        // creates a new slot at the end of the list, moving its handlers behind
                        // the other registries.
                        if (item.Value.Handles.Count == 0)
                            slots.Remove(item);
                        return;
                    }
                    item = item.Next;
                }
                throw new Exception("Tried to detach unsubscribed event: " + handler);
            }
            finally
            {
                if (success)
                    spinLock.Exit(false);
            }
        }

        public void Raise(T1 arg1, T2 arg2)
        {
            bool success = false;
            var pending = new List<Action<T1, T2>>();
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
                        pending.Add((Action<T1, T2>)subscriber.Fetch(argument));
                    item = item.Next;
                }
            }
            finally
            {
                if (success)
                    spinLock.Exit(false);
            }
            foreach (var action in pending)
                action(arg1, arg2);
        }

        private class HandlerSlot2Arg
        {
            WeakReference subscriberReference;
            LinkedList<ulong> handles;

            public SubscriberRegistry Subscriber => (SubscriberRegistry)subscriberReference.Target;
            public LinkedList<ulong> Handles
            {
                get { return handles; }
                private set { handles = value; }
            }

            public HandlerSlot2Arg(SubscriberRegistry registry)
            {
                subscriberReference = new WeakReference(registry);
                Handles = new LinkedList<ulong>();
            }
        }
    }

    /// <summary>
    /// Three-argument version of the same bus.
    /// </summary>
    public class ActionEventBus4<T1, T2, T3>
    {
        /// <summary>
        /// SpinLock is a mutable struct, so this must stay a plain field; marking it readonly or
        /// copying it would make Enter and Exit act on a copy.
        /// </summary>
        SpinLock spinLock;
        LinkedList<HandlerSlot3Arg> slots = new LinkedList<HandlerSlot3Arg>();

        private HandlerSlot3Arg GetOrCreateSlot(SubscriberRegistry registry)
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

            var category = new HandlerSlot3Arg(registry);
            slots.AddLast(category);
            return category;
        }

        public void Attach(Action<T1, T2, T3> handler, SubscriberRegistry registry)
        {
            bool success = false;
            try
            {
                spinLock.Enter(ref success);
                // Lookup, key creation, storing and recording happen in one locked section, so a
                // concurrent Raise never sees a slot key that the registry lacks.
                var category = GetOrCreateSlot(registry);
                var eventId = new UniqueId();
                registry.Store(handler, eventId.ULongId);
                category.Handles.AddLast(eventId.ULongId);
            }
            finally
            {
                if (success)
                    spinLock.Exit(false);
            }
        }

        public void Detach(Action<T1, T2, T3> handler, SubscriberRegistry registry)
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
                        // If registry.Detach throws, nothing in this slot has changed yet and the
                        // finally block still releases the lock.
                        var eventId = registry.Detach(handler, item.Value.Handles);
                        item.Value.Handles.Remove(eventId);
                        if (item.Value.Handles.Count == 0)
                            slots.Remove(item);
                        return;
                    }
                    item = item.Next;
                }
                throw new Exception("Tried to detach unsubscribed event: " + handler);
            }
            finally
            {
                if (success)
                    spinLock.Exit(false);
            }
        }

        public void Raise(T1 arg1, T2 arg2, T3 arg3)
        {
            bool success = false;
            var pending = new List<Action<T1, T2, T3>>();
            try
            {
                // Only collecting happens under the lock, so other threads spin for the length of
                // this walk and not for the time the handlers take to run.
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
                        pending.Add((Action<T1, T2, T3>)subscriber.Fetch(argument));
                    item = item.Next;
                }
            }
            finally
            {
                if (success)
                    spinLock.Exit(false);
            }
            // Running from the snapshot after Exit lets a handler call Attach, Detach or Raise on
            // this bus without blocking on a lock still held; handlers attached meanwhile wait for
            // the next Raise, and ones detached meanwhile still run this time.
            foreach (var action in pending)
                action(arg1, arg2, arg3);
        }

        private class HandlerSlot3Arg
        {
            WeakReference subscriberReference;
            LinkedList<ulong> handles;

            public SubscriberRegistry Subscriber => (SubscriberRegistry)subscriberReference.Target;
            public LinkedList<ulong> Handles
            {
                get { return handles; }
                private set { handles = value; }
            }

            public HandlerSlot3Arg(SubscriberRegistry registry)
            {
                subscriberReference = new WeakReference(registry);
                Handles = new LinkedList<ulong>();
            }
        }
    }

    /// <summary>
    /// Four-argument version of the same bus.
    /// </summary>
    public class ActionEventBus5<T1, T2, T3, T4>
    {
        SpinLock spinLock;
        LinkedList<HandlerSlot4Arg> slots = new LinkedList<HandlerSlot4Arg>();

        /// <summary>
        /// Collected slots are removed here as well as in Detach and Raise, so any of the three can
        /// be the one that frees a dead slot.
        /// </summary>
        private HandlerSlot4Arg GetOrCreateSlot(SubscriberRegistry registry)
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

            var category = new HandlerSlot4Arg(registry);
            slots.AddLast(category);
            return category;
        }

        public void Attach(Action<T1, T2, T3, T4> handler, SubscriberRegistry registry)
        {
            bool success = false;
            try
            {
                spinLock.Enter(ref success);
                var category = GetOrCreateSlot(registry);
                // The key is used only through ULongId, and the registry entry and the slot record
                // the same value.
                var eventId = new UniqueId();
                registry.Store(handler, eventId.ULongId);
                category.Handles.AddLast(eventId.ULongId);
            }
            finally
            {
                if (success)
                    spinLock.Exit(false);
            }
        }

        public void Detach(Action<T1, T2, T3, T4> handler, SubscriberRegistry registry)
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
                // Throws a plain Exception whose message includes the handler's ToString; the
                // finally block releases the lock.
                throw new Exception("Tried to detach unsubscribed event: " + handler);
            }
            finally
            {
                if (success)
                    spinLock.Exit(false);
            }
        }

        public void Raise(T1 arg1, T2 arg2, T3 arg3, T4 arg4)
        {
            bool success = false;
            var pending = new List<Action<T1, T2, T3, T4>>();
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
                        pending.Add((Action<T1, T2, T3, T4>)subscriber.Fetch(argument));
                    item = item.Next;
                }
            }
            finally
            {
                if (success)
                    spinLock.Exit(false);
            }
            // An exception thrown by a handler propagates out of Raise, and the handlers after it
            // in the list do not run; the lock is already released by then.
            foreach (var action in pending)
                action(arg1, arg2, arg3, arg4);
        }

        private class HandlerSlot4Arg
        {
            WeakReference subscriberReference;
            LinkedList<ulong> handles;

            public SubscriberRegistry Subscriber => (SubscriberRegistry)subscriberReference.Target;
            public LinkedList<ulong> Handles
            {
                get { return handles; }
                private set { handles = value; }
            }

            /// <summary>
            /// The slot starts with no keys; Attach adds the first one right after GetOrCreateSlot
            /// returns it.
            /// </summary>
            public HandlerSlot4Arg(SubscriberRegistry registry)
            {
                subscriberReference = new WeakReference(registry);
                Handles = new LinkedList<ulong>();
            }
        }
    }
}
