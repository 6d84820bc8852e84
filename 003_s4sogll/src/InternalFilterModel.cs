/*
 * Keeps the registry state for an internal filter: a SortKind root, an optional value group and
 * one slot per field code. Callers get Change objects from SetRoot and SetSecondary instead of
 * writing the internal setters, and the setters raise Changed tagged with IRegistry only when the
 * value actually differs. Clones copy the slot table into a new dictionary but share the slot
 * objects and the value group.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

public class InternalFilterModel : CloneableBase, INode, IRegistry
{
    private IValueGroup secondary;
    private SortKind root;
    private Dictionary<int, ISlot> slots = new Dictionary<int, ISlot>();

    internal InternalFilterModel()
    {
    }

    /// <summary>
    /// Codes and Aliases are read as parallel arrays indexed together; a repeated code makes
    /// Dictionary.Add throw.
    /// </summary>
    internal InternalFilterModel(IFieldDefinition fieldDefinition, IValueGroup valueGroup)
    {
        secondary = valueGroup;
        for (int i = 0; i < fieldDefinition.Codes.Length; i++)
        {
            slots.Add(fieldDefinition.Codes[i], new FilterBankItem(fieldDefinition.Codes[i], fieldDefinition.Aliases[i]));
        }
    }

    public SortKind Root
    {
        get
        {
            return root;
        }
        internal set
        {
            // Setting the current value again returns early, so no event fires.
            if (root == value)
            {
                return;
            }
            // InternalFilterDefinition needs a value group, so this throws while Secondary is
            // still null.
            if (value == SortKind.InternalFilterDefinition && secondary == null)
            {
                throw new Exception("Can't set InternalFilterType InternalFilterDefinition, because there are no internal FilterDefinitions available.");
            }
            root = value;
            RaisePropertyChanged("InternalFilterType", typeof(IRegistry));
        }
    }

    public IValueGroup Secondary
    {
        get
        {
            return secondary;
        }
        internal set
        {
            if (secondary != value)
            {
                secondary = value;
                RaisePropertyChanged("InternalFilterDefinition", typeof(IRegistry));
            }
        }
    }

    /// <summary>
    /// The live dictionary is returned, not a copy.
    /// </summary>
    public Dictionary<int, ISlot> Slots
    {
        get
        {
            return slots;
        }
    }

    /// <summary>
    /// Builds a change object for this model without altering Root here.
    /// </summary>
    public Change SetRoot(SortKind kind)
    {
        return new SetPrimaryChange(kind, this);
    }

    public Change SetSecondary(IValueGroup valueGroup)
    {
        return new SetSecondaryChange(valueGroup, this);
    }

    public event ItemsChangedHandler FilterChanged;

    public event ItemsChangedHandler FilterReset;

    public event PropertyChangedHandler Changed;

    public IEnumerable<INode> GetChildModels()
    {
        return new List<INode>();
    }

    public IEnumerable<Type> GetSupportedTypes()
    {
        return new List<Type> { typeof(IRegistry) };
    }

    protected override void LockForCloneImpl()
    {
    }

    protected override void UnlockAfterCloneImpl()
    {
    }

    protected override object GetEmptyClone()
    {
        return new InternalFilterModel();
    }

    protected override void FillEmptyClone(object emptyClone, IDictionary<CloneKey, object> requestedService)
    {
        InternalFilterModel clone = emptyClone as InternalFilterModel;
        clone.root = root;
        clone.secondary = secondary;
        // A fresh dictionary keeps later additions or removals on one model's slots from showing
        // up in the other.
        clone.slots = new Dictionary<int, ISlot>();
        foreach (KeyValuePair<int, ISlot> slot in slots)
        {
            clone.slots.Add(slot.Key, slot.Value);
        }
    }

    private void RaisePropertyChanged(string propertyName, Type sourceType)
    {
        PropertyChangedHandler handler = Changed;
        if (handler != null)
        {
            handler(sourceType, this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
