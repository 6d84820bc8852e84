/*
 * Turns one input spec into filter options and channel mappings. The first bank the spec names
 * decides whether the input has options. If the catalog knows that bank, each option becomes a
 * filter definition that also carries, for every output of the input, the bank at the same option
 * index in that output's own definition. Output names are mapped to channel positions in the
 * context, which gives Codes in the same order as Aliases.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Describes one input of an input configuration: its filter options, the channels it is
/// mapped to and the names of these channels.
/// </summary>
public class InputDescriptor : CloneableBase, IFieldDefinition
{
    private readonly Dictionary<string, IValueGroup> fields;
    private readonly bool isOptional;
    private readonly string name;
    private readonly int[] codes;
    private readonly string[] aliases;

    /// <summary>
    /// Initializes a new instance of <see cref="InputDescriptor"/>.
    /// </summary>
    /// <param name="filters">the available filter definitions</param>
    /// <param name="spec">the specification of the input</param>
    /// <param name="context">the configuration context</param>
    internal InputDescriptor(FilterSpecSet filters, IInputSpec spec, ConfigContext context)
    {
        name = spec.Name;
        fields = new Dictionary<string, IValueGroup>();
        BankDefinition definition = FindDefinition(filters, spec);
        // isOptional means only that the first bank's definition was found in the catalog.
        isOptional = definition != null;
        Dictionary<string, int> channelIndices;
        if (isOptional)
        {
            for (int i = 0; i < definition.Options.Count; i++)
            {
                // Options are keyed by name, so two options with the same name make Add throw.
                fields.Add(definition.Options[i].Name,
                    new LinkedFilterDefinition(definition.Options[i].Name, definition.Options[i].Bank,
                        CollectBanks(filters, spec, i), new SpectrumBuilder(), new DefaultResponder()));
            }
        }
        aliases = spec.GetOutputNames();
        channelIndices = new Dictionary<string, int>();
        // Channel positions by name; duplicate channel names make Add throw.
        for (int i = 0; i < context.Channels.Count; i++)
            channelIndices.Add(context.Channels[i].Name, i);
        codes = new int[aliases.Length];
        // Example: channels [L, R, Sub] and aliases [R, Sub] give codes [1, 2]; an alias that is
        // not a channel name throws KeyNotFoundException.
        for (int i = 0; i < aliases.Length; i++)
            codes[i] = channelIndices[aliases[i]];
    }

    /// <summary>
    /// For one option index, takes the bank at that index in each output's own bank definition, so
    /// every output's definition needs at least optionIndex + 1 options.
    /// </summary>
    private Dictionary<string, FilterBank> CollectBanks(FilterSpecSet filters, IInputSpec spec, int optionIndex)
    {
        Dictionary<string, FilterBank> banks = new Dictionary<string, FilterBank>();
        string bankName = null;
        foreach (string output in spec.GetOutputNames())
        {
            // bankName is passed by ref, and the same variable serves every output.
            spec.GetBankName(output, ref bankName);
            BankDefinition definition = FindDefinition(filters, bankName);
            // Keyed by output name, so duplicate output names make Add throw.
            banks.Add(output, definition.Options[optionIndex].Bank);
        }
        return banks;
    }

    private BankDefinition FindDefinition(FilterSpecSet filters, IInputSpec spec)
    {
        string output, bankName;
        // Only the first bank of the spec is consulted; its output name is not used.
        spec.GetFirstBank(out output, out bankName);
        return FindDefinition(filters, bankName);
    }

    private BankDefinition FindDefinition(FilterSpecSet filters, string bankName)
    {
        return filters.Catalog.BankDefinitions.Find(bankName);
    }

    /// <summary>
    /// The names of the channels the input is mapped to.
    /// </summary>
    public string[] Aliases
    {
        get { return aliases; }
    }

    /// <summary>
    /// The indices of the channels the input is mapped to.
    /// </summary>
    public int[] Codes
    {
        get { return codes; }
    }

    /// <summary>
    /// The filter options of the input, by name.
    /// </summary>
    public Dictionary<string, IValueGroup> Fields
    {
        // A copy, unlike Aliases and Codes, which return the arrays themselves.
        get { return new Dictionary<string, IValueGroup>(fields); }
    }

    /// <summary>
    /// The name of the input.
    /// </summary>
    public string Name
    {
        get { return name; }
    }

    /// <summary>
    /// Whether filter options are defined for the input.
    /// </summary>
    public bool IsOptional
    {
        get { return isOptional; }
    }

    protected override void FillEmptyClone(object clone, IDictionary<CloneKey, object> cloneMap)
    {
        // Cloning and locking are not supported: all four hooks throw NotSupportedException.
        throw new NotSupportedException();
    }

    protected override object GetEmptyClone()
    {
        throw new NotSupportedException();
    }

    protected override void LockForCloneImpl()
    {
        throw new NotSupportedException();
    }

    protected override void UnlockAfterCloneImpl()
    {
        throw new NotSupportedException();
    }
}
