/*
 * Checks that a spec set is of the Cluster kind and builds name-keyed lookups of its sources and
 * cluster links. The getters return new dictionaries, so callers cannot alter the stored ones.
 */
using System;
using System.Collections.Generic;

public class ClusterView
{
    private readonly FilterSpecSet specSet;
    private readonly Dictionary<string, ISystemSource> sources;
    private readonly Dictionary<string, FilterBankDescriptor> filterBanks;

    /// <summary>
    /// A null spec set throws ArgumentNullException and a wrong kind throws ArgumentException; a
    /// duplicate context or link name throws from Dictionary.Add.
    /// </summary>
    internal ClusterView(FilterSpecSet specSet)
    {
        if (specSet == null)
        {
            throw new ArgumentNullException();
        }
        if (specSet.Kind != FilterSpecSet.GllType.Cluster)
        {
            throw new ArgumentException("gll-file is not of gll-type Cluster!");
        }
        this.specSet = specSet;
        this.sources = new Dictionary<string, ISystemSource>();
        for (int i = 0; i < this.specSet.Content.Contexts.Count; i++)
        {
            this.sources.Add(this.specSet.Content.Contexts[i].Name, new SpeakerBoxType(this.specSet, this.specSet.Content.Contexts[i]));
        }
        // Sources are built first because each FilterBankDescriptor receives the sources
        // dictionary.
        this.filterBanks = new Dictionary<string, FilterBankDescriptor>();
        for (int i = 0; i < this.specSet.Content.ClusterLinks.Count; i++)
        {
            this.filterBanks.Add(this.specSet.Content.ClusterLinks[i].Name, new FilterBankDescriptor(this.sources, this.specSet.Content.ClusterLinks[i]));
        }
    }

    public FilterSpecSet SpecSet
    {
        get { return this.specSet; }
    }

    public Dictionary<string, ISystemSource> Sources
    {
        get { return new Dictionary<string, ISystemSource>(this.sources); }
    }

    public Dictionary<string, FilterBankDescriptor> FilterBanks
    {
        get { return new Dictionary<string, FilterBankDescriptor>(this.filterBanks); }
    }

    public SystemDocument CreateLoader()
    {
        return new SystemDocument(this);
    }
}
