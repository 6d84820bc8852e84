/*
 * Builds a fixed view of one filter spec: its title, unit, geometry, samples and a set of
 * constraint limits gathered from the catalog entries of a spec set. Each limit starts disabled,
 * and every entry aimed at this spec's title, or at no title, enables and tightens one of them.
 * Primary, tertiary, quinary and per-channel limits keep the smallest value seen, while secondary
 * and quaternary keep the largest, so entry order does not change the result. FrameFilterModel
 * reads Primary and Secondary of such a subject to get box count limits.
 */
using System;
using System.Collections.Generic;

public class ChannelFilterDefinition : ISubject
{
    private readonly Frame frame;
    private readonly Point origin;
    private readonly FilterSpec spec;
    private readonly int index;
    private readonly bool isActive;
    private readonly string title;
    private readonly string unit;
    private readonly ConstraintLimit primary;
    private readonly Dictionary<string, ConstraintLimit> channels;
    private readonly ConstraintLimit tertiary;
    private readonly ConstraintLimit quinary;
    private readonly ConstraintLimit secondary;
    private readonly ConstraintLimit quaternary;
    private readonly List<SampleEntry> elements;
    private readonly Point offset;
    private readonly double scale;

    internal ChannelFilterDefinition(FilterSpec spec, FilterSpecSet specSet)
    {
        primary = new ConstraintLimit(Tier.Primary, false, "", "");
        channels = new Dictionary<string, ConstraintLimit>();
        tertiary = new ConstraintLimit(Tier.Tertiary, false, "", "");
        quinary = new ConstraintLimit(Tier.Quinary, false, "", "");
        secondary = new ConstraintLimit(Tier.Secondary, false, "", "");
        quaternary = new ConstraintLimit(Tier.Quaternary, false, "", "");
        this.spec = spec;
        title = spec.Name;
        unit = this.spec.Unit;
        // Index ends as the position of the last catalog spec whose unit matches this spec's unit,
        // and stays 0 if none match.
        for (int i = 0; i < specSet.Catalog.Specs.Count; i++)
        {
            if (specSet.Catalog.Specs[i].Unit == spec.Unit)
            {
                index = i;
            }
        }
        isActive = this.spec.IsActive;
        // Only entries whose kind is one of the six switch cases change anything; an entry of any
        // other kind is ignored.
        for (int i = 0; i < specSet.Catalog.Entries.Count; i++)
        {
            FilterSpecEntry entry = specSet.Catalog.Entries[i];
            string target = entry.Target;
            string channelKey = entry.ChannelKey;
            string channelLabel = "";
            // An empty channel key leaves the label empty and skips the context lookup.
            if (channelKey != "")
            {
                channelLabel = specSet.Catalog.Contexts.Find(channelKey).Label;
            }
            FilterSpecEntry.FilterSpecKind kind = entry.Kind;
            double limit = entry.Value;
            // An empty target applies the entry to every spec.
            if (target == title || target == "")
            {
                switch (kind)
                {
                    case FilterSpecEntry.FilterSpecKind.Primary:
                        // Example: Primary entries 8 then 5 give 8 on the first pass, since the
                        // limit is still disabled, and Math.Min(5, 8) = 5 on the second.
                        limit = primary.Enabled ? Math.Min(limit, primary.Threshold) : limit;
                        primary = new ConstraintLimit(Tier.Primary, limit, true, "", "");
                        break;
                    case FilterSpecEntry.FilterSpecKind.Secondary:
                        // Example: Secondary entries 4 then 6 give 4, then Math.Max(6, 4) = 6.
                        limit = secondary.Enabled ? Math.Max(limit, secondary.Threshold) : limit;
                        secondary = new ConstraintLimit(Tier.Secondary, limit, true, "", "");
                        break;
                    case FilterSpecEntry.FilterSpecKind.Tertiary:
                        limit = tertiary.Enabled ? Math.Min(limit, tertiary.Threshold) : limit;
                        tertiary = new ConstraintLimit(Tier.Tertiary, limit, true, "", "");
                        break;
                    case FilterSpecEntry.FilterSpecKind.Quaternary:
                        limit = quaternary.Enabled ? Math.Max(limit, quaternary.Threshold) : limit;
                        quaternary = new ConstraintLimit(Tier.Quaternary, limit, true, "", "");
                        break;
                    case FilterSpecEntry.FilterSpecKind.Quinary:
                        limit = quinary.Enabled ? Math.Min(limit, quinary.Threshold) : limit;
                        quinary = new ConstraintLimit(Tier.Quinary, limit, true, "", "");
                        break;
                    case FilterSpecEntry.FilterSpecKind.Channel:
                        // Channel limits are kept per channel key, so each key tightens separately
                        // with Math.Min, and an entry for a new key simply adds one.
                        if (channels.ContainsKey(channelKey))
                        {
                            ConstraintLimit existing = channels[channelKey];
                            limit = existing.Enabled ? Math.Min(limit, existing.Threshold) : limit;
                        }
                        channels[channelKey] = new ConstraintLimit(Tier.Channel, limit, true, channelKey, channelLabel);
                        break;
                }
            }
        }
        // Offset, origin, scale and frame are taken from the spec as they are.
        offset = this.spec.Offset;
        origin = this.spec.Origin;
        scale = this.spec.Scale;
        elements = new List<SampleEntry>();
        for (int i = 0; i < this.spec.Samples.Count; i++)
        {
            // Each sample's position in the spec's list becomes its index, so Elements keeps the
            // spec's sample order.
            elements.Add(new SampleEntry(i, this.spec.Samples[i].Name, this.spec.Samples[i].Position));
        }
        frame = this.spec.Frame;
    }

    public Frame Frame
    {
        get { return frame; }
    }

    public Point Origin
    {
        get { return origin; }
    }

    public string Title
    {
        get { return title; }
    }

    public string Unit
    {
        get { return unit; }
    }

    public bool IsActive
    {
        get { return isActive; }
    }

    public IEnumerable<SampleEntry> Elements
    {
        // Elements hands out the stored list itself.
        get { return elements; }
    }

    public Point Offset
    {
        get { return offset; }
    }

    public double Scale
    {
        get { return scale; }
    }

    /// <summary>
    /// ToString shows the unit rather than the title.
    /// </summary>
    public override string ToString()
    {
        return Unit;
    }

    public int Index
    {
        get { return index; }
    }

    public ConstraintLimit Primary
    {
        get { return primary; }
    }

    public ConstraintLimit Secondary
    {
        get { return secondary; }
    }

    public ConstraintLimit Tertiary
    {
        get { return tertiary; }
    }

    public ConstraintLimit Quaternary
    {
        get { return quaternary; }
    }

    public ConstraintLimit Quinary
    {
        get { return quinary; }
    }

    public IDictionary<string, ConstraintLimit> Channels
    {
        get { return channels; }
    }
}
