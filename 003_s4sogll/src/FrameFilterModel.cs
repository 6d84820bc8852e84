/*
 * Holds the subject whose limits decide how many boxes a frame may have, and reports changes
 * through Changed tagged with ISubjectHolder. Swapping the subject always announces
 * FrameTypeDefinition, and also MinMaxBoxCountLimits when the derived maximum or minimum box count
 * differs from before. Clones share the same subject reference.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

public class FrameFilterModel : CloneableBase, INode, ISubjectHolder
{
    private ISubject subject;

    internal FrameFilterModel()
    {
    }

    internal FrameFilterModel(ChannelFilterDefinition definition)
    {
        subject = definition;
    }

    /// <summary>
    /// Returns a change object bound to this model; the subject is not replaced here.
    /// </summary>
    public Change AttachSubject(ISubject newSubject)
    {
        return new AssignSystemChange(newSubject, this);
    }

    public ISubject Subject
    {
        get
        {
            return subject;
        }
        internal set
        {
            if (subject != value)
            {
                // The old limits must be read before the assignment, since they are compared with
                // the new subject's limits afterwards.
                int oldMaximum = GetMaximumCount(subject);
                int oldMinimum = GetMinimumCount(subject);
                subject = value;
                RaisePropertyChanged("FrameTypeDefinition", typeof(ISubjectHolder));
                if (GetMaximumCount(subject) != oldMaximum || GetMinimumCount(subject) != oldMinimum)
                {
                    RaisePropertyChanged("MinMaxBoxCountLimits", typeof(ISubjectHolder));
                }
            }
        }
    }

    private static int GetMaximumCount(ISubject source)
    {
        // Secondary's threshold is the maximum when enabled, truncated to int, so 3.7 gives 3;
        // otherwise the maximum is 1.
        return source.Secondary.Enabled ? (int)source.Secondary.Threshold : 1;
    }

    private static int GetMinimumCount(ISubject source)
    {
        // Primary's threshold is the minimum when enabled; otherwise its tolerance is used, both
        // truncated to int.
        return source.Primary.Enabled ? (int)source.Primary.Threshold : (int)source.Primary.Tolerance;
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
        return new List<Type> { typeof(ISubjectHolder) };
    }

    protected override void LockForCloneImpl()
    {
    }

    protected override void UnlockAfterCloneImpl()
    {
    }

    protected override object GetEmptyClone()
    {
        return new FrameFilterModel();
    }

    protected override void FillEmptyClone(object emptyClone, IDictionary<CloneKey, object> requestedService)
    {
        (emptyClone as FrameFilterModel).subject = subject;
    }

    protected void RaisePropertyChanged(string propertyName, Type sourceType)
    {
        PropertyChangedHandler handler = Changed;
        if (handler != null)
        {
            handler(sourceType, this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
