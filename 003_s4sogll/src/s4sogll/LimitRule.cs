/*
 * Holds one numeric limit for an AccessMode, tests values against it and builds a message when the
 * limit is broken. Read, NamedMaxCount, Append and Truncate act as upper bounds, and every other
 * mode acts as a lower bound. A rule built as inactive accepts every value.
 */
namespace s4sogll
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using s3;
    using Core;

    using eaba;


    public class LimitRule : IMeasurement
    {
        /// <summary>
        /// Message templates per mode. Only the NamedMaxCount entry has a {0} slot, and Describe
        /// fills it with the label.
        /// </summary>
        private readonly Dictionary<AccessMode, string> defaultMessage = new Dictionary<AccessMode, string>
        { { AccessMode.Read,  "maximum count of boxes" },
          { AccessMode.NamedMaxCount,  "maximum count of boxes '{0}'" },
          { AccessMode.Append,  "maximum allowed tilt angle" },
          { AccessMode.Truncate,  "maximum allowed weight" },
          { AccessMode.MinCount,  "minimum count of boxes" },
          { AccessMode.Write,  "minimum allowed tilt angle" }};
        /// <summary>
        /// Fallback limits per mode, used by the constructor that takes no value and by Offset. A
        /// mode missing here makes either of them throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<AccessMode, double> defaultLimits = new Dictionary<AccessMode, double>
        { { AccessMode.Read,  100.0 },
          { AccessMode.NamedMaxCount,  100.0 },
          { AccessMode.Append,  1000.0 },
          { AccessMode.Truncate,  100000.0 },
          { AccessMode.MinCount,  1.0 },
          { AccessMode.Write,  -1000.0 }};


        internal const double DefaultMaxCount = 100.0;
        internal const double DefaultMinCount = 1.0;
        internal const double DefaultMaxTilt = 1000.0;
        internal const double DefaultMinTilt = -1000.0;
        internal const double DefaultMaxWeight = 100000.0;
        private readonly string unit;
        private readonly string label;
        private readonly bool isValid;
        private readonly AccessMode reading;
        private readonly double limit;


        internal LimitRule(AccessMode mode, double value, bool active, string unitText, string labelText)
        {
            reading = mode;
            limit = value;
            isValid = active;
            unit = unitText;
            label = labelText;
        }

        internal LimitRule(AccessMode mode, bool active, string unitText, string labelText)
        {
            reading = mode;
            isValid = active;
            unit = unitText;
            label = labelText;

            limit = defaultLimits[reading];
        }


        /// <summary>
        /// Get the violated constraint type.
        /// </summary>
        public AccessMode Reading { get { return reading; } }

        /// <summary>
        /// Get the failed comparison value.
        /// </summary>
        public double Scale { get { return limit; } }

        public bool IsValid { get { return isValid; } }

        public string Unit
        {
            get
            {
                return unit;
            }
        }

        public string Label { get { return label; } }

        public double Offset { get { return defaultLimits[reading]; } }

        /// <summary>
        /// An inactive rule passes everything. Otherwise the bound direction decides: an Append
        /// rule at 1000 rejects 1200, and a Write rule at -1000 rejects -1200.
        /// </summary>
        public bool IsWithin(double value)
        {
            if (!isValid) return true;
            return IsWithinLimit(value);
        }

        /// <summary>
        /// For NamedMaxCount with label "A" and limit 100, this yields "Limit exceeded, maximum
        /// count of boxes 'A' is 100!". The other templates ignore the label.
        /// </summary>
        public string Describe()
        {
            string text = string.Format(defaultMessage[reading], label);
            return string.Format("Limit exceeded, {0} is {1}!", text, limit);
        }

        /// <summary>
        /// Both comparisons are inclusive, so a value equal to the limit counts as within it.
        /// </summary>
        private bool IsWithinLimit(double value)
        {
            if (!IsUpperLimit()) return (value >= limit);
            else return (value <= limit);
        }

        private bool IsUpperLimit()
        {
            return (new AccessMode[] { AccessMode.Read, AccessMode.NamedMaxCount, AccessMode.Append, AccessMode.Truncate }).Contains(reading);
        }

    }
}
