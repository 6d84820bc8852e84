/*
 * Compares two doubles, returning 0 when their ratio lies within 1e-7 of one and ordinary
 * CompareTo ordering otherwise.
 */
using System;

namespace DspControl.Thrift {
    public class NumericComparer {
        public static int CompareWithTolerance(double first, double second) {
            if (Math.Abs(1 - first / second) < 0.0000001) {
                return 0;
            }
            return first.CompareTo(second);
        }
    }
}
