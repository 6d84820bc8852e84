/*
 * Keeps the input configuration named in the geometry table together with one InputFilterLink for
 * each of its inputs. Selecting a configuration first resets the table: it stores the name,
 * applies catalog defaults, and marks channels shared with the first option name. Only then are
 * the links built, because each link reads its initial state from the table. Any link's Changed is
 * forwarded as a single Changed on the set, and replacing the link list raises ExternalChanged for
 * the old links and InternalChanged for the new ones. Reconfigure swaps the table and system and
 * either rebuilds the links or re-points the existing ones by position.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

/// <summary>
/// Holds the selected input configuration and one <see cref="InputFilterLink"/> for each of its
/// inputs.
/// </summary>
public class InputFilterSet : CloneableBase, INode, IGroupSource
{
    /// <summary>
    /// Catalog that InitializeTable uses to apply the defaults of the selected configuration.
    /// </summary>
    private FilterSpecSet filters;
    private ISystemSource system;
    private ArrayGeometryTable table;
    private ILabeledGroup root;
    private List<InputFilterLink> links = new List<InputFilterLink>();

    /// <summary>
    /// Initializes a new uninitialized instance, just for cloning
    /// </summary>
    private InputFilterSet() { }

    /// <summary>
    /// Initializes a new instance of class <see cref="InputFilterSet"/>
    /// </summary>
    /// <param name="table">the geometry table holding the filter assignments</param>
    /// <param name="system">the system providing inputs and outputs</param>
    /// <param name="filters">the available filter definitions</param>
    internal InputFilterSet(ArrayGeometryTable table, ISystemSource system, FilterSpecSet filters)
    {
        links = new List<InputFilterLink>();
        this.system = system;
        this.filters = filters;
        this.table = table;
        // The starting configuration is whichever one the table currently names.
        root = this.system.Inputs[table.InputConfigName];
        // The table must be reset before RebuildLinks, as each new link reads its names and
        // indexed flags from it.
        InitializeTable(root);
        RebuildLinks();
    }

    /// <summary>
    /// Sets the geometry table, also for all input links.
    /// </summary>
    internal ArrayGeometryTable Table
    {
        set
        {
            // Each link writes into its own table reference, so the new table is pushed to all of
            // them.
            table = value;
            foreach (InputFilterLink link in links)
                link.Table = table;
        }
    }

    /// <summary>
    /// Returns a change that assigns <paramref name="group"/> as input configuration.
    /// </summary>
    /// <param name="group">the input configuration</param>
    /// <returns>the change</returns>
    public Change Attach(ILabeledGroup group)
    {
        // Returns a change object that holds the group and this set, instead of assigning Root
        // directly.
        return new AssignEntryChange(group, this);
    }

    /// <summary>
    /// The selected input configuration.
    /// </summary>
    public ILabeledGroup Root
    {
        get { return root; }
        internal set
        {
            // Reference equality: assigning the current configuration again skips the table reset,
            // the rebuild and the event.
            if (root == value)
                return;
            root = value;
            InitializeTable(root);
            RebuildLinks();
            RaisePropertyChanged("InputConfigDefinition", typeof(IGroupSource));
        }
    }

    /// <summary>
    /// The links of all inputs of the selected input configuration.
    /// </summary>
    public IList<IDocument> Children
    {
        // A copy, so callers can't add or remove links.
        get { return new List<IDocument>(links); }
    }

    /// <summary>
    /// Raised when child nodes have been added.
    /// </summary>
    public event ItemsChangedHandler InternalChanged;

    /// <summary>
    /// Raised when child nodes have been removed.
    /// </summary>
    public event ItemsChangedHandler ExternalChanged;

    /// <summary>
    /// Returns the child nodes of the instance.
    /// </summary>
    /// <returns>the input links</returns>
    public IEnumerable<INode> GetChildren()
    {
        return new List<InputFilterLink>(links);
    }

    /// <summary>
    /// Property changed event handler.
    /// </summary>
    public event PropertyChangedHandler Changed;

    /// <summary>
    /// Returns the types the instance is exposed as.
    /// </summary>
    /// <returns>the types</returns>
    public IEnumerable<Type> GetExposedTypes()
    {
        return new List<Type> { typeof(IGroupSource) };
    }

    private void OnLinkChanged(Type sender, INode origin, PropertyChangedEventArgs e)
    {
        // Every link edit is reported as a change of "Inputs" on the set, whatever property of the
        // link changed.
        RaisePropertyChanged("Inputs", typeof(InputFilterSet));
    }

    private void RebuildLinks()
    {
        // Old links are unsubscribed before they are dropped, so edits through stale references no
        // longer raise Inputs.
        foreach (InputFilterLink link in links)
            link.Changed -= OnLinkChanged;
        RaiseExternalChanged(this, links);
        links.Clear();
        foreach (InputDescriptor descriptor in root.Entries)
        {
            InputFilterLink link = new InputFilterLink(table, descriptor, system);
            link.Changed += OnLinkChanged;
            links.Add(link);
        }
        RaiseInternalChanged(this, links);
    }

    private void InitializeTable(ILabeledGroup config)
    {
        table.InputConfigName = config.Key;
        // Position of the configuration among system.Inputs.Values, matched by key; Single throws
        // if no key or more than one key matches. Example: keys [a, b, c] and name b give index 1.
        int index = system.Inputs.Values
            .Select((c, i) => new KeyIndexPair<string, int>(c.Key, i))
            .Single(p => p.Key == table.InputConfigName).Index;
        // Catalog defaults go in first; the loop below then overrides the filter name and indexed
        // flag of every input channel.
        filters.Catalog.ApplyInputConfig(table, index);
        foreach (InputDescriptor descriptor in config.Entries)
        {
            // An input without filter options stores an empty name on its first channel.
            string firstField = descriptor.Fields.Keys.Count > 0 ? descriptor.Fields.Keys.ElementAt(0) : "";
            bool first = true;
            // Example: an input with codes {2,5} and first option X leaves code 2 shared with name
            // X and code 5 shared with a null name.
            foreach (int code in descriptor.Codes)
            {
                table.SetIndexedFilter(code, false);
                if (first)
                {
                    table.SetInternalFilterName(code, firstField);
                    first = false;
                }
                else
                {
                    table.SetInternalFilterName(code, null);
                }
            }
        }
    }

    /// <summary>
    /// Re-assigns the table and the system. Rebuilds the input links if the input configuration
    /// changed, otherwise reconfigures the existing ones.
    /// </summary>
    /// <param name="table">the geometry table</param>
    /// <param name="system">the system providing inputs and outputs</param>
    internal void Reconfigure(ArrayGeometryTable table, ISystemSource system)
    {
        this.table = table;
        this.system = system;
        // The configuration is looked up again by the table's name, so a new table that names
        // another configuration replaces the links.
        ILabeledGroup config = this.system.Inputs[this.table.InputConfigName];
        if (config != root)
        {
            // This branch neither re-initialises the table nor raises a property change, unlike
            // the Root setter.
            root = config;
            RebuildLinks();
            return;
        }
        // Same configuration: links and entries are paired by position, so their count and order
        // must match.
        for (int i = 0; i < links.Count; i++)
            links[i].Reconfigure(this.table, root.Entries.ToList()[i], this.system);
    }

    /// <summary>
    /// Prevent (re-)configuration (so that writing properties is not possible).
    /// </summary>
    protected override void LockForCloneImpl()
    {
        foreach (InputFilterLink link in links)
            link.Lock();
    }

    /// <summary>
    /// Permits (re-)configuration (so that writing properties is possible).
    /// </summary>
    protected override void UnlockAfterCloneImpl()
    {
        foreach (InputFilterLink link in links)
            link.Unlock();
    }

    /// <summary>
    /// Returns an empty clone of the current instance.
    /// </summary>
    /// <returns>the empty clone</returns>
    protected override object GetEmptyClone()
    {
        return new InputFilterSet();
    }

    /// <summary>
    /// Fills the empty clone <paramref name="clone"/> with clones of the input links.
    /// </summary>
    /// <param name="clone">the target instance</param>
    /// <param name="cloneMap">the clone map</param>
    protected override void FillEmptyClone(object clone,
        IDictionary<CloneKey, object> cloneMap)
    {
        InputFilterSet c = clone as InputFilterSet;
        // Root, system, table and filter catalog are shared by reference; only the links are
        // cloned and wired to the clone's handler.
        c.root = root;
        c.system = system;
        c.table = table;
        c.filters = filters;
        c.links = new List<InputFilterLink>();
        foreach (InputFilterLink link in links)
            c.links.Add(link.Clone(cloneMap) as InputFilterLink);
        foreach (InputFilterLink link in c.links)
            link.Changed += c.OnLinkChanged;
    }

    private void RaisePropertyChanged(string name, Type sender)
    {
        var handler = Changed;
        if (handler != null)
            handler(sender, this, new PropertyChangedEventArgs(name));
    }

    private void RaiseInternalChanged(INode origin, IEnumerable<INode> nodes)
    {
        var handler = InternalChanged;
        if (handler != null)
            handler(origin, nodes);
    }

    private void RaiseExternalChanged(INode origin, IEnumerable<INode> nodes)
    {
        var handler = ExternalChanged;
        if (handler != null)
            handler(origin, nodes);
    }
}
