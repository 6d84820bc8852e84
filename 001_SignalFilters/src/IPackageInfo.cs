/*
 * Package metadata: a name, a vendor, a version and a sequence of property bag entries.
 */
using System.Collections.Generic;

public interface IPackageInfo
    {
        string Name { get; }
        string Vendor { get; }
        string Version { get; }
        IEnumerable<IPropertyBag> Entries { get; }
    }
