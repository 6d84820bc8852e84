/*
 * A single key and value, with an extra dictionary of string attributes.
 */
using System.Collections.Generic;

public interface IPropertyBag
    {
        string Key { get; }
        string Value { get; }
    
        IDictionary<string, string> Attributes { get; }

    }
