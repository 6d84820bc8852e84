/*
 * Pairs a start and an end NativeBounds with an integer total.
 */
namespace SignalFilters
{
    internal struct RangePair
    {
        public NativeBounds Start;
        public NativeBounds End;
        public int Total;
    }
}
