/*
 * Checks that a spec set is of the Loudspeaker kind and builds name-keyed sources from its
 * contexts.
 */
using System;
using System.Collections.Generic;

public class LoudspeakerView
{
    private readonly FilterSpecSet specSet;
    private readonly Dictionary<string, ISystemSource> sources;

    /// <summary>
    /// A null spec set or a wrong kind throws; a duplicate context name throws from Dictionary.Add.
    /// </summary>
    internal LoudspeakerView(FilterSpecSet specSet)
    {
        if (specSet == null)
        {
            throw new ArgumentNullException();
        }
        if (specSet.Kind != FilterSpecSet.GllType.Loudspeaker)
        {
            throw new ArgumentException("gll-file is not of gll-type Loudspeaker!");
        }
        this.specSet = specSet;
        this.sources = new Dictionary<string, ISystemSource>();
        for (int i = 0; i < this.specSet.Content.Contexts.Count; i++)
        {
            this.sources.Add(this.specSet.Content.Contexts[i].Name, new SpeakerBoxType(this.specSet, this.specSet.Content.Contexts[i]));
        }
    }

    public FilterSpecSet SpecSet
    {
        get { return this.specSet; }
    }

    public Dictionary<string, ISystemSource> Sources
    {
        // Returns a new dictionary each time, so callers cannot change the stored sources.
        get { return new Dictionary<string, ISystemSource>(this.sources); }
    }

    public LoudspeakerModel CreateSpeakerList()
    {
        return new LoudspeakerModel(this);
    }

    public LoudspeakerArrays CreateSpeakerBuilder()
    {
        return new LoudspeakerArrays(this);
    }
}
