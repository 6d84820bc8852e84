using System;

namespace Core
{
    /// <summary>
    /// A value that only takes one of a list of valid values.
    /// </summary>
    public interface IValidatedValue<T>
    {
        T Value { get; set; }
        T DefaultValue { get; }
        event Action ValueChanged;
        ValidationResult<T> Validate(T value);
        void SetNearestValid(T value);
    }
}
