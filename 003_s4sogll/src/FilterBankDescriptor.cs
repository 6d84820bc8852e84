/*
 * Flattens a cluster link's box list into parallel per-box lists of name, source, position and
 * rotation, built once at construction, and exposes them read-only alongside the link's name,
 * description and settings. Position i in every list refers to the same box, so consumers can pair
 * Tags, Sources, Vectors and Ranges by index.
 */
using System.Collections.Generic;
using System.Linq;

public class FilterBankDescriptor : IDefinition
{
    private readonly List<ISystemSource> _sources;
    private readonly FilterBankConfig _settings;
    private readonly string _name;
    private readonly string _description;
    private readonly List<string> _tags;
    private readonly List<Orientation> _ranges;
    private readonly List<Point> _vectors;

    /// <summary>
    /// Every box's SourceId must be a key in allSources, because the indexer throws for an unknown
    /// id and construction then fails as a whole.
    /// </summary>
    internal FilterBankDescriptor(IDictionary<string, ISystemSource> allSources, ClusterLinkDefinition clusterLink)
    {
        this._name = clusterLink.Name;
        this._description = clusterLink.Description;
        this._settings = clusterLink.Settings;
        _tags = new List<string>();
        _sources = new List<ISystemSource>();
        _vectors = new List<Point>();
        _ranges = new List<Orientation>();
        for (int i = 0; i < clusterLink.Settings.Boxes.Count; i++)
        {
            BoxTag box = clusterLink.Settings.Boxes[i];
            _tags.Add(box.Name);
            string sourceId = box.SourceId;
            _sources.Add(allSources[sourceId]);
            // Only the first three components of Position and Rotation are read.
            _vectors.Add(new Point(box.Placement.Position[0], box.Placement.Position[1], box.Placement.Position[2]));
            _ranges.Add(new Orientation(box.Placement.Rotation[0], box.Placement.Rotation[1], box.Placement.Rotation[2]));
        }
    }

    public string Name
    {
        get
        {
            return _name;
        }
    }

    public string Description
    {
        get
        {
            return _description;
        }
    }

    /// <summary>
    /// Each getter hands back a fresh collection, and Vectors and Ranges also rebuild every element
    /// from its three components, so callers editing the result leave this descriptor unchanged.
    /// </summary>
    public IEnumerable<string> Tags
    {
        get
        {
            return new List<string>(this._tags);
        }
    }

    public IEnumerable<ISystemSource> Sources
    {
        get
        {
            return new List<ISystemSource>(this._sources);
        }
    }

    public IEnumerable<Point> Vectors
    {
        get
        {
            return _vectors.Select(x => new Point(x[0], x[1], x[2])).ToList();
        }
    }

    public IEnumerable<Orientation> Ranges
    {
        get
        {
            return _ranges.Select(x => new Orientation(x[0], x[1], x[2])).ToList();
        }
    }

    public FilterBankConfig Settings
    {
        get
        {
            return _settings;
        }
    }
}
