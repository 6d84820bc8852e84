/*
 * Checks that a spec set is of the Linearray kind and builds name-keyed sources, a list of labeled
 * scales and name-keyed filter definitions from its content. The getters return new collections,
 * so callers cannot alter the stored ones.
 */
using System;
using System.Collections.Generic;

public class LinearrayView
{
    private readonly Dictionary<string, ISystemSource> sources;
    private readonly List<LabeledScale> scales;
    private readonly Dictionary<string, ChannelFilterDefinition> filters;
    private readonly FilterSpecSet specSet;

    /// <summary>
    /// A null spec set throws ArgumentNullException and a wrong kind throws ArgumentException;
    /// duplicate context or filter names throw from Dictionary.Add.
    /// </summary>
    internal LinearrayView(FilterSpecSet specSet)
    {
        if (specSet == null)
        {
            throw new ArgumentNullException();
        }
        if (specSet.Kind != FilterSpecSet.GllType.Linearray)
        {
            throw new ArgumentException("gll-file is not of gll-type Linearray!");
        }
        this.specSet = specSet;
        this.sources = new Dictionary<string, ISystemSource>();
        for (int i = 0; i < this.specSet.Content.Contexts.Count; i++)
        {
            this.sources.Add(this.specSet.Content.Contexts[i].Name, new SpeakerBoxType(this.specSet, this.specSet.Content.Contexts[i]));
        }
        this.scales = new List<LabeledScale>();
        // Keeps one scale per linearray item, in the content's order.
        for (int i = 0; i < this.specSet.Content.LinearrayItems.Count; i++)
        {
            this.scales.Add(new LabeledScale(this.specSet.Content.LinearrayItems[i]));
        }
        this.filters = new Dictionary<string, ChannelFilterDefinition>();
        for (int i = 0; i < this.specSet.Content.FilterSpecs.Count; i++)
        {
            this.filters.Add(this.specSet.Content.FilterSpecs[i].Name, new ChannelFilterDefinition(this.specSet.Content.FilterSpecs[i], this.specSet));
        }
    }

    public FilterSpecSet SpecSet
    {
        get { return this.specSet; }
    }

    public IDictionary<string, ISystemSource> Sources
    {
        get { return new Dictionary<string, ISystemSource>(this.sources); }
    }

    public IEnumerable<LabeledScale> Scales
    {
        get { return new List<LabeledScale>(this.scales); }
    }

    public IDictionary<string, ChannelFilterDefinition> Filters
    {
        get { return new Dictionary<string, ChannelFilterDefinition>(this.filters); }
    }

    public ArrayModel CreateBuilder()
    {
        return new ArrayModel(this);
    }
}
