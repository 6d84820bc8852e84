/*
 * Wraps one callback so it can be stored and fired later.
 */
using System;

namespace Core
{
	public class Subscription
	{
		public Subscription(Action callback)
		{
			this.callback = callback;
		}
		readonly Action callback;
		public void Fire()
		{
			callback();
		}
	}
}
