/*
 * Pairs a validity flag with a value and converts implicitly to Boolean, yielding the flag. A
 * result can therefore serve directly as a condition while Value carries the paired value.
 */
using System;

namespace Core
{
    public class ValidationResult<T>
    {
        private readonly Boolean isValid;
        private readonly T value;

        public ValidationResult(Boolean isValid, T value)
        {
            this.isValid = isValid;
            this.value = value;
        }

        public static implicit operator Boolean(ValidationResult<T> validationResult)
        {
            return validationResult.isValid;
        }

        public T Value => value;
    }
}
