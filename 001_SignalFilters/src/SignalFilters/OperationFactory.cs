/*
 * Hands out the three spectrum extension designers behind the IDesigner interface, a new instance
 * on each call, so callers need not see the internal classes.
 */
namespace SignalFilters
{
    /// <summary>
    /// Container for the standard spectrum adjustment operations.
    /// </summary>
    public static class OperationFactory
    {
        public static IDesigner CreateZeroPadding()
        {
            return new ZeroPadding();
        }

        public static IDesigner CreateBoundaryExtrusion()
        {
            return new BoundaryValueExtrusion();
        }

        public static IDesigner CreateLevelPhaseExtrapolation()
        {
            return new LevelPhaseExtrapolation();
        }
    }
}
