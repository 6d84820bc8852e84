/*
 * Value type of three int fields and five pointer-sized IntPtr fields, with no behaviour of its
 * own.
 */
using System;

namespace SignalFilters
{
    internal struct NativeHeader
    {
        public int Version;

        public int Flags;

        public int Count;

        public IntPtr Handle;

        public IntPtr Buffer;

        public IntPtr Size;

        public IntPtr Offset;

        public IntPtr Limit;
    }
}
