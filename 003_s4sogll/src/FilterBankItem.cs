/*
 * Holds the filter bank of one channel, identified by its channel index and label, as a leaf of
 * the node tree. Setting Model raises Changed with the ISlot type so listeners can react to the
 * new bank. CreateBankTracker wraps an assignment in a change object instead of setting the bank
 * directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

/// <summary>
/// A slot holding the filter bank of a single channel.
/// </summary>
public class FilterBankItem : CloneableBase, INode, ISlot
{
    private int id;
    private string label;
    /// <summary>
    /// Starts with an empty bank, so Model is not null before the first assignment.
    /// </summary>
    private FilterBank bank = new FilterBank();

    /// <summary>
    /// Used by GetEmptyClone; FillEmptyClone then sets the id, label and bank.
    /// </summary>
    internal FilterBankItem() { }

    internal FilterBankItem(int id, string label)
    {
        this.id = id;
        this.label = label;
    }

    /// <summary>
    /// The channel index.
    /// </summary>
    public int Id
    {
        get { return id; }
    }

    /// <summary>
    /// The channel label.
    /// </summary>
    public string Label
    {
        get { return label; }
    }

    /// <summary>
    /// The filter bank of the channel.
    /// </summary>
    public FilterBank Model
    {
        get { return bank; }
        internal set
        {
            // Raises Changed even when the same bank is assigned again; there is no equality
            // check.
            bank = value;
            RaisePropertyChanged("FilterBank", typeof(ISlot));
        }
    }

    /// <summary>
    /// Raised when child nodes have been added.
    /// </summary>
    public event ItemsChangedHandler ValueChanged;

    /// <summary>
    /// Raised when child nodes have been removed.
    /// </summary>
    public event ItemsChangedHandler ValueReplaced;

    /// <summary>
    /// Returns the child nodes of the instance; there are none.
    /// </summary>
    /// <returns>an empty list</returns>
    public IEnumerable<INode> GetChildren()
    {
        // A leaf node, so the list is always empty.
        return new List<INode>();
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
        return new List<Type> { typeof(ISlot) };
    }

    /// <summary>
    /// There is no nested state to lock or unlock.
    /// </summary>
    protected override void LockForCloneImpl()
    {
    }

    protected override void UnlockAfterCloneImpl()
    {
    }

    protected override object GetEmptyClone()
    {
        return new FilterBankItem();
    }

    protected override void FillEmptyClone(object clone, IDictionary<CloneKey, object> cloneMap)
    {
        FilterBankItem c = clone as FilterBankItem;
        c.id = id;
        c.label = label;
        // The clone stores the result of bank.Copy() instead of the same reference.
        c.bank = bank.Copy();
    }

    protected void RaisePropertyChanged(string name, Type sender)
    {
        var handler = Changed;
        if (handler != null)
            handler(sender, this, new PropertyChangedEventArgs(name));
    }

    /// <summary>
    /// Returns a change that assigns <paramref name="bank"/> to this slot.
    /// </summary>
    /// <param name="bank">the filter bank</param>
    /// <returns>the change</returns>
    public Change CreateBankTracker(FilterBank bank)
    {
        // Returns a change object holding the bank and this slot; nothing is assigned here.
        return new AssignSlotModelChange(bank, this);
    }
}
