/*
 * The helpers of s4ut (BRASATRA.Utils) that this part calls: an argument guard and two
 * extensions.
 */
using System;

namespace s4ut
{
    internal static class Guard
    {
        public static void NotNull(object argument, string name)
        {
            if (argument == null)
            {
                throw new ArgumentNullException(name);
            }
        }
    }

    internal static class Extensions
    {
        /// <summary>True when the two values agree to the given number of decimal places.</summary>
        public static bool almost(this double value, double other, int digits)
        {
            return Math.Abs(value - other) < Math.Pow(10, -digits);
        }

        public static void safeCall(this Action<int> action, int argument)
        {
            Core.DelegateExtensions.SafeInvoke(action, argument);
        }
    }
}
