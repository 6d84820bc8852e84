using System;
using System.Runtime.CompilerServices;
namespace Core
{
	/// <summary>
	/// Extensions for handling action objects.
	/// </summary>
	public static class DelegateExtensions
	{
		/// <summary>
		/// Invoke an action if it exists.
		/// </summary>
		public static void SafeInvoke(this Action action)
		{
			action?.Invoke();
		}
		/// <summary>
		/// Invoke an action if it exists.
		/// </summary>
		public static void SafeInvoke<T>(this Action<T> action, T argument)
		{
			action?.Invoke(argument);
		}
		/// <summary>
		/// Invoke an action if it exists.
		/// </summary>
		public static void SafeInvoke<T1, T2>(this Action<T1, T2> action, T1 first, T2 second)
		{
			action?.Invoke(first, second);
		}
		/// <summary>
		/// Invoke an action if it exists.
		/// </summary>
		public static void SafeInvoke<TEventArgs>(this EventHandler<TEventArgs> handler, object sender, TEventArgs args) where TEventArgs : EventArgs
		{
			handler?.Invoke(sender, args);
		}
	}
}
