/*
 * Contract linking a labeled root group to child documents; Attach returns a Change.
 */
using System.Collections.Generic;

public interface IGroupSource
{
    ILabeledGroup Root { get; }
    IList<IDocument> Children { get; }

    event PropertyChangedHandler Changed;

    Change Attach(ILabeledGroup group);
}
