/*
 * Extension methods that raise a handler only when it is non-null, so raising an event with no
 * subscribers does nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

internal static class DelegateExtensions
{
    public static void InvokeCollectionChanged(this ItemsChangedHandler handler, INode sender, IEnumerable<INode> items)
    {
        handler?.Invoke(sender, items);
    }

    public static void InvokePropertyChanged(this PropertyChangedHandler handler, Type type, INode sender, PropertyChangedEventArgs args)
    {
        handler?.Invoke(type, sender, args);
    }
}
