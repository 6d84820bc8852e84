/*
 * Holds a Category chosen from a fixed list of allowed values, with a default that must be in
 * that list. TryValidate is the one check used by both setters. Value rejects bad input with an
 * exception, while SetValue replaces bad input with the default before assigning.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using SignalFilters;

#endregion

#region ChoiceParameter

public class ChoiceSetting
{
    Category currentValue;
    readonly IReadOnlyList<Category> validValues;
    readonly Category defaultValue;

    public ChoiceSetting(IReadOnlyList<Category> _validValues, Category _defaultValue)
    {
        // This check makes the current value one of the valid values from the start.
        if (!_validValues.Contains(_defaultValue))
            throw new ArgumentException("The default value must be valid!");

        validValues = _validValues;
        defaultValue = _defaultValue;
        currentValue = _defaultValue;
    }

    public IReadOnlyList<Category> ValidValues
    {
        get { return validValues; }
    }

    public ValidationResult<Category> TryValidate(Category _value)
    {
        if (!ValidValues.Contains(_value))
            return new ValidationResult<Category>(false, DefaultValue);

        return new ValidationResult<Category>(true, _value);
    }

    public void SetValue(Category _value)
    {
        // An invalid input yields the default, which the constructor proved valid, so the setter
        // never throws on this path.
        var result = TryValidate(_value);
        Value = result.Value;
    }

    public Category Value
    {
        get { return currentValue; }
        set
        {
            // An invalid value throws before currentValue changes. A valid one raises ValueChanged
            // even when it equals the old value.
            if (!(bool)TryValidate(value))
                throw new ArgumentException("Value is not valid! Use IsValid or ValidFilterShapes to find valid values.");

            currentValue = value;
            ValueChanged.SafeInvoke();
        }
    }

    public Category DefaultValue
    {
        get { return defaultValue; }
    }

    public event Action ValueChanged;
}

#endregion
