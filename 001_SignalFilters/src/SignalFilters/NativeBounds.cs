/*
 * Plain value type of two int fields followed by three pointer-sized fields.
 */
using System;

namespace SignalFilters
{
    internal struct NativeBounds
    {
        public int Left;

        public int Top;

        public IntPtr Right;

        public IntPtr Bottom;

        public IntPtr Padding;
    }
}
