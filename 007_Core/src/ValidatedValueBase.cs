/*
 * Holds a current value that may only be set to a member of a fixed list of valid values, and
 * raises ValueChanged after each accepted assignment. Validate reports membership. For a value
 * outside the list it returns the subclass's FindNearestValid result instead of the input.
 * SetNearestValid assigns through that result, so it avoids the setter's exception as long as
 * FindNearestValid returns a listed value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core
{
    public abstract class ValidatedValueBase<T> : IValidatedValue<T>
    {
        private readonly IReadOnlyList<T> validValues;
        private T currentValue;
        private readonly T defaultValue;

        #region Constructor
        protected abstract T FindNearestValid(T value);

        protected ValidatedValueBase(IReadOnlyList<T> validValues, T defaultValue)
        {
            this.validValues = validValues;
            this.defaultValue = defaultValue;
            // The default is not checked against validValues here.
            currentValue = defaultValue;
        }
        #endregion


        public T Value
        {
            get => currentValue;
            set
            {
                // Uses ValidationResult's implicit Boolean conversion, which is true only when
                // validValues contains the value.
                if (!Validate(value))
                {
                    throw new InvalidOperationException("The value must be a valid value.");
                }

                currentValue = value;
                // Raised on every accepted assignment, including one that stores the same value
                // again.
                ValueChanged.SafeInvoke();
            }
        }

        public T DefaultValue => defaultValue;

        public event Action ValueChanged;

        public ValidationResult<T> Validate(T value)
        {
            if (validValues.Contains(value))
            {
                return new ValidationResult<T>(true, value);
            }

            // Reached only for values outside the list. The returned flag is false, so callers can
            // tell a substitute from an accepted input.
            T nearest = FindNearestValid(value);
            return new ValidationResult<T>(false, nearest);
        }

        public void SetNearestValid(T value)
        {
            Value = Validate(value).Value;
        }
    }
}
