/*
 * Keeps a Double inside a BoundedDouble built from a default, minimum and maximum, exposes it as
 * Value and converts implicitly to Double.
 */
using System;

namespace Core
{
    public class DoubleParameter
    {
        public DoubleParameter(Double defaultValue, Double minimum, Double maximum)
        {
            bounded = new BoundedDouble(minimum, maximum, defaultValue);
        }

        private readonly BoundedDouble bounded;

        /// <summary>
        /// The setter stores the Value of the Validate result, not the raw input.
        /// </summary>
        public Double Value { get => bounded.Value; set => bounded.Value = bounded.Validate(value).Value; }

        public static implicit operator Double(DoubleParameter scd) => scd.Value;

        public override String ToString()
        {
            return bounded.ToString();
        }
    }
}
