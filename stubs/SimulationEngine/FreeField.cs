/*
 * Stand-in for the host's acoustic simulation engine (not in the repository): sound from point
 * sources in free field. The pressure a source makes at a receiver at distance r is its drive
 * times 1/r (the level falls 6 dB per doubling of distance) with the phase of the travel delay
 * r/c. Plain numbers only, so any part that needs a simulated response can use it.
 */
using System;
using System.Numerics;

namespace StandIns.Simulation
{
    public static class FreeField
    {
        /// <summary>Speed of sound in air at 20 °C, m/s.</summary>
        public const double SpeedOfSound = 343d;

        /// <summary>Transfer from a point source to a receiver at one frequency: e^(-i·2πf·r/c) / r.</summary>
        public static Complex Transfer(double sx, double sy, double sz, double rx, double ry, double rz, double frequency, double speedOfSound = SpeedOfSound)
        {
            double dx = rx - sx, dy = ry - sy, dz = rz - sz;
            // A receiver on the source itself is taken at 1 cm, so the level stays finite.
            double r = Math.Max(Math.Sqrt(dx * dx + dy * dy + dz * dz), 0.01);
            return Complex.FromPolarCoordinates(1d / r, -2d * Math.PI * frequency * r / speedOfSound);
        }
    }
}
