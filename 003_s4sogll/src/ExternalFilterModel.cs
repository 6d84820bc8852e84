/*
 * Wraps a single FilterBank as a cloneable node with no children, and announces replacement of the
 * bank through the Changed event tagged with IModelHolder. A clone points at the same FilterBank
 * instance rather than a copy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

public class ExternalFilterModel : CloneableBase, INode, IModelHolder
{
    private FilterBank model;

    internal ExternalFilterModel()
    {
        model = new FilterBank();
    }

    public FilterBank Model
    {
        get
        {
            return model;
        }
        set
        {
            // The event is raised on every assignment, even when the same bank is set again.
            model = value;
            RaisePropertyChanged("ExternalFilterFilterBank", typeof(IModelHolder));
        }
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
        return new List<Type> { typeof(IModelHolder) };
    }

    protected override void LockForCloneImpl()
    {
    }

    protected override void UnlockAfterCloneImpl()
    {
    }

    protected override object GetEmptyClone()
    {
        return new ExternalFilterModel();
    }

    protected override void FillEmptyClone(object emptyClone, IDictionary<CloneKey, object> requestedService)
    {
        (emptyClone as ExternalFilterModel).model = model;
    }

    protected void RaisePropertyChanged(string propertyName, Type sourceType)
    {
        // Copying the delegate first keeps an unsubscribe between the null check and the call from
        // causing a null dereference.
        PropertyChangedHandler handler = Changed;
        if (handler != null)
        {
            handler(sourceType, this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
