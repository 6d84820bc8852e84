// The views' UI-thread marshal (s4gwe = BRASATRA.GUI.WinForms.Extensions). Invoke(action) runs a view's update on
// the thread that owns the view (the action's target control), without waiting for it from another thread (the
// views call it holding their lock, which their UI-thread handlers take too), or here while the view has no
// window (not shown yet, or closed); Invoke(function) makes a view on
// an STA thread, where WinForms controls must be made: the calling one, or else an STA thread of its own.
using System;
using System.Threading;
using System.Windows.Forms;

namespace s4gwe
{
	public static class UiDispatcher
	{
		public static void Invoke(Action action)
		{
			Control owner = action.Target as Control;
			if (owner != null && owner.InvokeRequired && owner.IsHandleCreated)
			{
				try
				{
					owner.BeginInvoke(action);
				}
				catch (InvalidOperationException)
				{
					// The window closed after the check (disposed meanwhile): a closed view takes no update.
				}
			}
			else
			{
				action();
			}
		}

		public static T Invoke<T>(Func<T> function)
		{
			if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
			{
				return function();
			}
			T result = default(T);
			Exception error = null;
			var thread = new Thread(() =>
			{
				try { result = function(); }
				catch (Exception e) { error = e; }
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			thread.Join();
			if (error != null)
			{
				throw error;
			}
			return result;
		}
	}
}
