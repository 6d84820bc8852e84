/*
 * Binds one input of an input configuration to an internal and an external filter model and keeps
 * the geometry table in step with both. The constructor and Reconfigure read the current
 * assignments from the table into fresh models. An edit on either model fires its Changed event,
 * whose handler writes the whole assignment back to the table and then raises Changed on the link.
 * Replacing a model raises ExternalChanged for the old one and InternalChanged for the new one, so
 * tree listeners can swap the nodes. table and definition must be set before any rebuild, and
 * system before any external write.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

/// <summary>
/// Links one input of an input configuration to its internal and external filter models and
/// writes changes of these models back to the geometry table.
/// </summary>
public class InputFilterLink : CloneableBase, INode, IDocument
{
    private ISystemSource system;
    private ExternalFilterModel externalFilter;
    /// <summary>
    /// Target of every write-back and the source that each rebuild reads the current assignments
    /// from.
    /// </summary>
    private ArrayGeometryTable table;
    private IFieldDefinition definition;
    private InternalFilterModel internalFilter;

    /// <summary>
    /// GetExposedTypes returns this same list instance on every call.
    /// </summary>
    private readonly List<Type> exposedTypes = new List<Type> { typeof(IDocument) };

    /// <summary>
    /// Initializes a new uninitialized instance of <see cref="InputFilterLink"/>, just for cloning
    /// </summary>
    private InputFilterLink() { }

    /// <summary>
    /// Creates a new instance of type <see cref="InputFilterLink"/>.
    /// </summary>
    /// <param name="table">the geometry table holding the filter assignments</param>
    /// <param name="definition">the definition of the input</param>
    /// <param name="system">the system providing inputs and outputs</param>
    internal InputFilterLink(ArrayGeometryTable table, IFieldDefinition definition, ISystemSource system)
    {
        // All three fields are assigned before RebuildInternalFilter, because it reads the table
        // and the definition's codes.
        this.table = table;
        this.definition = definition;
        this.system = system;
        RebuildInternalFilter();
        // The external model is loaded from the table as in RebuildExternalFilter, before its
        // handler is subscribed.
        externalFilter = new ExternalFilterModel();
        externalFilter.Model = table.GetExternalFilter(definition.Codes[0]);
        externalFilter.Changed += OnExternalFilterChanged;
    }

    /// <summary>
    /// Sets the geometry table the filter assignments are written to.
    /// </summary>
    internal ArrayGeometryTable Table
    {
        set { table = value; }
    }

    /// <summary>
    /// The definition of the input.
    /// </summary>
    public IFieldDefinition Header
    {
        get { return definition; }
    }

    /// <summary>
    /// The internal filter model.
    /// </summary>
    public IRegistry Registry
    {
        get { return internalFilter; }
    }

    /// <summary>
    /// The external filter model.
    /// </summary>
    public IModelHolder Model
    {
        get { return externalFilter; }
    }

    /// <summary>
    /// The name of the input.
    /// </summary>
    public string Version
    {
        get { return definition.Name; }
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
    /// <returns>the internal and the external filter model</returns>
    public IEnumerable<INode> GetChildren()
    {
        // A new list on each call, so callers can't change which models the link holds.
        return new List<INode> { internalFilter, externalFilter };
    }

    /// <summary>
    /// Raised when a property of the instance changed its value.
    /// </summary>
    public event PropertyChangedHandler Changed;

    /// <summary>
    /// Returns the types the instance is exposed as.
    /// </summary>
    /// <returns>the types</returns>
    public IEnumerable<Type> GetExposedTypes()
    {
        return exposedTypes;
    }

    private void RebuildInternalFilter()
    {
        // The old model is detached before it is replaced, so its later edits no longer write into
        // the table, and it is announced as removed.
        if (internalFilter != null)
        {
            internalFilter.Changed -= OnInternalFilterChanged;
            RaiseExternalChanged(this, new List<InternalFilterModel> { internalFilter });
        }

        // The first channel code stands for the whole input: its filter name and indexed flag
        // choose the model for all of the input's channels.
        int code = definition.Codes[0];
        string filterName = table.GetInternalFilterName(code);
        // An empty name gives a model with a null field, meaning no filter option is selected.
        IValueGroup field = !string.IsNullOrEmpty(filterName) ? definition.Fields[filterName] : null;
        bool indexed = table.IsIndexedFilter(code);
        // Example: if the table flags code 3 as indexed, the model is built as Indexed and every
        // slot is filled from the table; otherwise it is Shared.
        SortKind kind = indexed ? SortKind.Indexed : SortKind.Shared;
        internalFilter = new InternalFilterModel(definition, field) { Root = kind };
        if (indexed)
        {
            foreach (KeyValuePair<int, ISlot> slot in internalFilter.Slots)
            {
                // Slot keys are channel codes, so each FilterBankItem receives the table's bank
                // for its own channel; setting Model raises that item's Changed.
                FilterBank bank = table.GetFilterBank(slot.Key);
                ((FilterBankItem)slot.Value).Model = bank;
            }
        }
        // Subscribed only after the slots are filled, so change events raised while loading do not
        // reach OnInternalFilterChanged.
        internalFilter.Changed += OnInternalFilterChanged;
        RaiseInternalChanged(this, new List<InternalFilterModel> { internalFilter });
    }

    private void RebuildExternalFilter()
    {
        if (externalFilter != null)
        {
            externalFilter.Changed -= OnExternalFilterChanged;
            RaiseExternalChanged(this, new List<ExternalFilterModel> { externalFilter });
        }

        externalFilter = new ExternalFilterModel();
        int code = definition.Codes[0];
        // The fresh model is loaded from the external filter of the first channel code;
        // WriteExternalFilter later writes it to every alias.
        externalFilter.Model = table.GetExternalFilter(code);
        externalFilter.Changed += OnExternalFilterChanged;
        RaiseInternalChanged(this, new List<ExternalFilterModel> { externalFilter });
    }

    /// <summary>
    /// Writes the internal model back for every channel code of the input, overwriting what the
    /// table held for those codes.
    /// </summary>
    private void WriteInternalFilter()
    {
        bool first = true;
        foreach (int code in definition.Codes)
        {
            switch (internalFilter.Root)
            {
                // Shared: per-channel banks are cleared and one filter name sits on the first
                // code. Example: codes {3,4} on an optional input give code 3 the selected
                // option's title and code 4 null; a non-optional input stores an empty name.
                case SortKind.Shared:
                    table.SetIndexedFilter(code, false);
                    table.SetFilterBank(code, new FilterBank());
                    if (first)
                    {
                        string filterName = definition.IsOptional ? internalFilter.Secondary.Title : "";
                        table.SetInternalFilterName(code, filterName);
                        first = false;
                    }
                    else
                    {
                        table.SetInternalFilterName(code, null);
                    }
                    break;
                case SortKind.Indexed:
                    // Indexed: each code stores the bank of the slot keyed by that same code.
                    table.SetIndexedFilter(code, true);
                    table.SetFilterBank(code, internalFilter.Slots[code].Model);
                    break;
                default:
                    // Root is the same for every code, so an unsupported value throws on the first
                    // code, before anything is written.
                    throw new InvalidOperationException("Unsupported sort kind.");
            }
        }
    }

    private void WriteExternalFilter()
    {
        foreach (string alias in definition.Aliases)
        {
            // External filters are addressed by output position, looked up by alias name in the
            // system's outputs, not by the channel codes used for internal filters.
            int index = system.Outputs[alias].Index;
            table.SetExternalFilter(index, externalFilter.Model);
        }
    }

    private void OnInternalFilterChanged(Type sender, INode origin, PropertyChangedEventArgs e)
    {
        // The table is written before Changed is raised, so listeners already read the new
        // assignment.
        WriteInternalFilter();
        RaisePropertyChanged("InternalFilter", typeof(IDocument));
    }

    private void OnExternalFilterChanged(Type sender, INode origin, PropertyChangedEventArgs e)
    {
        WriteExternalFilter();
        RaisePropertyChanged("ExternalFilter", typeof(IDocument));
    }

    /// <summary>
    /// Locks the instance (cloning support).
    /// </summary>
    protected override void LockForCloneImpl()
    {
        // Lock state is delegated to both filter models.
        internalFilter.Lock();
        externalFilter.Lock();
    }

    /// <summary>
    /// Unlocks the instance (cloning support).
    /// </summary>
    protected override void UnlockAfterCloneImpl()
    {
        internalFilter.Unlock();
        externalFilter.Unlock();
    }

    /// <summary>
    /// Returns an empty clone of the current instance.
    /// </summary>
    /// <returns>the empty clone</returns>
    protected override object GetEmptyClone()
    {
        return new InputFilterLink();
    }

    /// <summary>
    /// Fills the empty clone <paramref name="clone"/> with clones of the filter models.
    /// </summary>
    /// <param name="clone">the target instance</param>
    /// <param name="cloneMap">the clone map</param>
    protected override void FillEmptyClone(object clone,
        IDictionary<CloneKey, object> cloneMap)
    {
        // The clone shares definition and system by reference but gets its own model clones. Each
        // is wired to the clone's handlers, so edits write through the clone and not the original.
        InputFilterLink c = clone as InputFilterLink;
        c.definition = definition;
        c.internalFilter = internalFilter.Clone(cloneMap) as InternalFilterModel;
        c.internalFilter.Changed += c.OnInternalFilterChanged;
        c.externalFilter = externalFilter.Clone(cloneMap) as ExternalFilterModel;
        c.externalFilter.Changed += c.OnExternalFilterChanged;
        c.system = system;
    }

    private void RaisePropertyChanged(string name, Type sender)
    {
        // Copying the delegate to a local stops an unsubscribe on another thread from nulling it
        // between the check and the call.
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

    /// <summary>
    /// Re-assigns the table, the definition and the system and rebuilds both filter models.
    /// </summary>
    /// <param name="table">the geometry table</param>
    /// <param name="definition">the definition of the input</param>
    /// <param name="system">the system providing inputs and outputs</param>
    internal void Reconfigure(ArrayGeometryTable table, IFieldDefinition definition, ISystemSource system)
    {
        // Fields are set first and both rebuilds run afterwards, since each rebuild reads the new
        // table and definition.
        this.table = table;
        this.definition = definition;
        this.system = system;
        RebuildInternalFilter();
        RebuildExternalFilter();
    }
}
