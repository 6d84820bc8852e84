/*
 * Null-safe raisers for two s4ob delegate types. When a delegate has no subscribers it is null,
 * and the call does nothing.
 */
using System;

namespace s4sogll
{
	internal static class EventExtensions
	{
		public static void Raise(this s4ob.BoxesChangedHandler self, s4ob.IChangeNotifier sender, System.Collections.Generic.IEnumerable<s4ob.IChangeNotifier> args)
		{
			self?.Invoke(sender, args);
		}

		public static void Raise(this s4ob.PropertyChangedHandler self, Type type, s4ob.IChangeNotifier sender, System.ComponentModel.PropertyChangedEventArgs propertyArgs2)
		{
			self?.Invoke(type, sender, propertyArgs2);
		}
	}
}
