/*
 * The helpers of s4ut (BRASATRA.Utils) that this part calls: an argument guard and a do-nothing action.
 */
using System;

namespace s4ut
{
	internal static class Guard
	{
		public static void NotNull(object argument, string name)
		{
			if (argument == null)
				throw new ArgumentNullException(name);
		}
	}

	internal static class NoOpActions
	{
		public static void DoNothing()
		{
		}
	}
}
