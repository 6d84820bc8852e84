/*
 * Measures wall-clock seconds since the last Start call by subtracting the tick counts of two
 * DateTime.Now readings. Each Start resets the reference.
 */
using System;

namespace jalverix
{
    internal class ElapsedTimer
    {
        private DateTime startTime;

        public void Start()
        {
            startTime = DateTime.Now;
        }

        public double GetElapsedSeconds()
        {
            DateTime now = DateTime.Now;
            long ticks = now.Ticks - startTime.Ticks;
            TimeSpan elapsed = new TimeSpan(ticks);
            return elapsed.TotalSeconds;
        }
    }
}
