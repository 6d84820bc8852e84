/*
 * Holds one listening area's receiver points and an active flag. ReceiverAreaSink sets the flag
 * from the area's design kind, and AreaSource sums point counts over active areas.
 */
using s4co;
using System.Collections.Generic;

namespace jalverix
{
    public class AreaReceivers
    {
        private readonly List<ColorVector> points;
        private bool isActive;

        public AreaReceivers(List<ColorVector> points)
        {
            this.points = points;
        }

        public List<ColorVector> Points
        {
            get { return points; }
        }

        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }
    }
}
