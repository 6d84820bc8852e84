/*
 * Builds the list of input descriptors from a configuration spec and exposes it with the spec's
 * name and description for selection; Entries hands out a copy, and locking is passed to the
 * descriptors.
 */
using System.Collections.Generic;

/// <summary>
/// An input configuration with its inputs.
/// </summary>
public class InputConfig : CloneableBase, ILabeledGroup
{
    private readonly List<InputDescriptor> descriptors;
    private string value;
    private string key;

    private InputConfig() { descriptors = new List<InputDescriptor>(); }

    /// <summary>
    /// Initializes a new instance of <see cref="InputConfig"/>.
    /// </summary>
    /// <param name="filters">the available filter definitions</param>
    /// <param name="spec">the specification of the input configuration</param>
    /// <param name="context">the configuration context</param>
    internal InputConfig(FilterSpecSet filters, InputConfigSpec spec, ConfigContext context)
    {
        key = spec.Name;
        value = spec.Description;
        descriptors = new List<InputDescriptor>();
        for (int i = 0; i < spec.Inputs.Count; i++)
            descriptors.Add(new InputDescriptor(filters, spec.Inputs[i], context));
        // A configuration named exactly noinput ends up with no inputs even if its spec listed
        // some; the descriptors built above are discarded.
        if (spec.Name == "noinput")
            descriptors = new List<InputDescriptor>();
    }

    /// <summary>
    /// The name of the input configuration.
    /// </summary>
    public string Key
    {
        get { return key; }
    }

    /// <summary>
    /// The description of the input configuration.
    /// </summary>
    public string Value
    {
        get { return value; }
    }

    /// <summary>
    /// The inputs of the input configuration.
    /// </summary>
    public IEnumerable<IFieldDefinition> Entries
    {
        // A copy on every call, so callers can't change the configuration's inputs.
        get { return new List<InputDescriptor>(descriptors); }
    }

    /// <summary>
    /// Locks the instance (cloning support).
    /// </summary>
    protected override void LockForCloneImpl()
    {
        // Lock state is passed to each descriptor.
        foreach (InputDescriptor descriptor in descriptors)
            descriptor.Lock();
    }

    /// <summary>
    /// Unlocks the instance (cloning support).
    /// </summary>
    protected override void UnlockAfterCloneImpl()
    {
        foreach (InputDescriptor descriptor in descriptors)
            descriptor.Unlock();
    }

    /// <summary>
    /// Returns an empty clone of the current instance.
    /// </summary>
    /// <returns>the empty clone</returns>
    protected override object GetEmptyClone()
    {
        return new InputConfig();
    }

    /// <summary>
    /// Fills the empty clone <paramref name="clone"/>.
    /// </summary>
    /// <param name="clone">the target instance</param>
    /// <param name="cloneMap">the clone map</param>
    protected override void FillEmptyClone(object clone, IDictionary<CloneKey, object> cloneMap)
    {
        InputConfig c = clone as InputConfig;
        // The key, the description and the descriptors are carried into the clone; descriptor
        // clones go through the shared clone map.
        c.key = key;
        c.value = value;
        foreach (InputDescriptor descriptor in descriptors)
            c.descriptors.Add(descriptor.Clone(cloneMap) as InputDescriptor);
    }
}
