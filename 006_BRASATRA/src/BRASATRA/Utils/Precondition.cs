using System;

namespace BRASATRA.Utils
{
    /// <summary>Argument checks at the start of a method.</summary>
    public static class Precondition
    {
        public static void AssertNotNull(object argument, string name)
        {
            if (argument == null)
            {
                throw new ArgumentNullException(name);
            }
        }
    }
}
