/*
 * Single-step edits, each an object that records a target and the value or index for it when
 * built, and changes the target only when Apply runs. Apply either assigns one property or makes
 * one call, such as adding, removing or refreshing boxes or applying a configuration. Every change
 * reports itself undoable and not mergeable. Because no constructor checks its arguments, a null
 * target first fails inside Apply with a NullReferenceException.
 */
using System;

internal partial class AssignSlotModelChange : Change
{
    /// <summary>
    /// The filter bank that Apply gives to the item, kept as the reference passed in.
    /// </summary>
    private readonly FilterBank _model;
    private readonly FilterBankItem _toBeUpdated;
    /// <summary>
    /// Only stores both arguments and leaves the item untouched, so building the change and
    /// applying it can happen at different times.
    /// </summary>
    public AssignSlotModelChange( FilterBank model, FilterBankItem toBeUpdated )
    {
        this._model = model;
        this._toBeUpdated = toBeUpdated;
    }

    /// <summary>
    /// These flags are constant for every instance and are the same in every change class in this
    /// file.
    /// </summary>
    public bool IsUndoable { get { return true; } }
    public bool IsMergeable { get { return false; } }

    public void Apply()
    {
        // Replaces the item's Model with the stored bank, and applying again assigns the same bank
        // once more.
        this._toBeUpdated.Model = this._model;
    }
}

internal partial class AssignSystemChange : Change
{
    private readonly ISubject _subject;
    private readonly FrameFilterModel _toBeUpdated;
    /// <summary>
    /// Neither argument is checked, so a null subject is stored and later passed to the Subject
    /// setter as is.
    /// </summary>
    public AssignSystemChange( ISubject subject, FrameFilterModel toBeUpdated )
    {
        this._subject = subject;
        this._toBeUpdated = toBeUpdated;
    }

    public bool IsUndoable { get { return true; } }
    public bool IsMergeable { get { return false; } }

    public void Apply()
    {
        // Uses the subject captured at construction, not whatever the caller's variable refers to
        // by the time Apply runs.
        this._toBeUpdated.Subject = this._subject;
    }
}

internal partial class SetPrimaryChange : Change
{
    /// <summary>
    /// The value given to the model's Root when Apply runs.
    /// </summary>
    private readonly SortKind _root;
    private readonly InternalFilterModel _toBeUpdated;
    public SetPrimaryChange( SortKind root, InternalFilterModel toBeUpdated )
    {
        this._root = root;
        this._toBeUpdated = toBeUpdated;
    }

    public bool IsUndoable { get { return true; } }
    public bool IsMergeable { get { return false; } }

    public void Apply()
    {
        // Follows the same pattern as SetSecondaryChange, but the field is typed as
        // InternalFilterModel directly, so no cast is needed.
        this._toBeUpdated.Root = this._root;
    }
}

public partial class SetSecondaryChange : Change
{
    private readonly IValueGroup _secondary;
    private readonly InternalFilterModel _toBeUpdated;
    /// <summary>
    /// Takes the IRegistry interface but keeps the concrete InternalFilterModel, so the target must
    /// be that class.
    /// </summary>
    public SetSecondaryChange( IValueGroup secondary, IRegistry toBeUpdated )
    {
        this._secondary = secondary;
        // The cast runs here, so another IRegistry implementation throws InvalidCastException at
        // construction rather than at Apply. A null registry passes the cast and fails only in
        // Apply.
        this._toBeUpdated = (InternalFilterModel)toBeUpdated;
    }

    public bool IsUndoable { get { return true; } }
    public bool IsMergeable { get { return false; } }

    public void Apply()
    {
        this._toBeUpdated.Secondary = this._secondary;
    }
}

public partial class SetDataModelChange : Change
{
    /// <summary>
    /// Unlike the internal changes in this file, this class is public, so code outside the assembly
    /// can build it for an ExternalFilterModel.
    /// </summary>
    private readonly FilterBank _model;
    private readonly ExternalFilterModel _toBeUpdated;
    public SetDataModelChange( FilterBank model, ExternalFilterModel toBeUpdated )
    {
        this._model = model;
        this._toBeUpdated = toBeUpdated;
    }

    public bool IsUndoable { get { return true; } }
    public bool IsMergeable { get { return false; } }

    public void Apply()
    {
        this._toBeUpdated.Model = this._model;
    }
}

internal partial class AssignEntryChange : Change
{
    private readonly InputFilterSet _toBeUpdated;
    private readonly ILabeledGroup _root;
    /// <summary>
    /// Takes the root first and the target second, matching the other set-style changes.
    /// </summary>
    public AssignEntryChange( ILabeledGroup root, InputFilterSet toBeUpdated )
    {
        this._root = root;
        this._toBeUpdated = toBeUpdated;
    }

    public bool IsUndoable { get { return true; } }
    public bool IsMergeable { get { return false; } }

    public void Apply()
    {
        // Gives the input filter set its Root, using the labeled group stored as given.
        this._toBeUpdated.Root = this._root;
    }
}

internal partial class SetSourceChange : Change
{
    private readonly SoundSource _toBeUpdated;
    /// <summary>
    /// The system source that Apply makes the sound source's Leader.
    /// </summary>
    private readonly ISystemSource _leader;
    public SetSourceChange( ISystemSource leader, SoundSource toBeUpdated )
    {
        this._leader = leader;
        this._toBeUpdated = toBeUpdated;
    }

    public bool IsUndoable { get { return true; } }
    public bool IsMergeable { get { return false; } }

    public void Apply()
    {
        this._toBeUpdated.Leader = this._leader;
    }
}

internal partial class SetOffsetChange : Change
{
    private readonly SoundSource _toBeUpdated;
    /// <summary>
    /// A double is copied at construction, so later changes to the caller's variable don't alter
    /// the Deviation that Apply writes.
    /// </summary>
    private readonly double _deviation;
    public SetOffsetChange( double deviation, SoundSource toBeUpdated )
    {
        this._deviation = deviation;
        this._toBeUpdated = toBeUpdated;
    }

    public bool IsUndoable { get { return true; } }
    public bool IsMergeable { get { return false; } }

    public void Apply()
    {
        this._toBeUpdated.Deviation = this._deviation;
    }
}

internal partial class SetScaleChange : Change
{
    private readonly SoundSource _toBeUpdated;
    /// <summary>
    /// A copied value, given to the source's Mean in Apply.
    /// </summary>
    private readonly double _mean;
    public SetScaleChange( double mean, SoundSource toBeUpdated )
    {
        this._mean = mean;
        this._toBeUpdated = toBeUpdated;
    }

    public bool IsUndoable { get { return true; } }
    public bool IsMergeable { get { return false; } }

    public void Apply()
    {
        this._toBeUpdated.Mean = this._mean;
    }
}

internal partial class SetRangeChange : Change
{
    private readonly SoundSource _toBeUpdated;
    /// <summary>
    /// The orientation written to the source's Maximum.
    /// </summary>
    private readonly Orientation _maximum;
    public SetRangeChange( Orientation maximum, SoundSource toBeUpdated )
    {
        this._maximum = maximum;
        this._toBeUpdated = toBeUpdated;
    }

    public bool IsUndoable { get { return true; } }
    public bool IsMergeable { get { return false; } }

    public void Apply()
    {
        this._toBeUpdated.Maximum = this._maximum;
    }
}

internal partial class SetVectorChange : Change
{
    private readonly SoundSource _toBeUpdated;
    /// <summary>
    /// The point written to the source's Minimum. SetRangeChange fills Maximum with an Orientation,
    /// so the two bounds have different types.
    /// </summary>
    private readonly Point _minimum;
    public SetVectorChange( Point minimum, SoundSource toBeUpdated )
    {
        this._minimum = minimum;
        this._toBeUpdated = toBeUpdated;
    }

    public bool IsUndoable { get { return true; } }
    public bool IsMergeable { get { return false; } }

    public void Apply()
    {
        this._toBeUpdated.Minimum = this._minimum;
    }
}

internal partial class SetNamedValueChange : Change
{
    private readonly SoundSource _toBeUpdated;
    /// <summary>
    /// Tuple&lt;string, double&gt; is immutable, so the captured pair can't change before Apply
    /// writes it to Summary.
    /// </summary>
    private readonly Tuple<string, double> _summary;
    public SetNamedValueChange( Tuple<string, double> summary, SoundSource toBeUpdated )
    {
        this._summary = summary;
        this._toBeUpdated = toBeUpdated;
    }

    public bool IsUndoable { get { return true; } }
    public bool IsMergeable { get { return false; } }

    public void Apply()
    {
        this._toBeUpdated.Summary = this._summary;
    }
}

internal partial class SetAxisRangeChange : Change
{
    private readonly Orientation _upper;
    private readonly SingleBox _toBeUpdated;
    /// <summary>
    /// The first of four changes on a SingleBox: Upper and Lower by assignment, Payload by array,
    /// and a commit by call.
    /// </summary>
    public SetAxisRangeChange( Orientation upper, SingleBox toBeUpdated )
    {
        this._upper = upper;
        this._toBeUpdated = toBeUpdated;
    }

    public bool IsUndoable { get { return true; } }
    public bool IsMergeable { get { return false; } }

    public void Apply()
    {
        this._toBeUpdated.Upper = this._upper;
    }
}

internal partial class SetOriginChange : Change
{
    private readonly Point _lower;
    private readonly SingleBox _toBeUpdated;
    public SetOriginChange( Point lower, SingleBox toBeUpdated )
    {
        this._lower = lower;
        this._toBeUpdated = toBeUpdated;
    }

    public bool IsUndoable { get { return true; } }
    public bool IsMergeable { get { return false; } }

    public void Apply()
    {
        // Writes the box's Lower and pairs with SetAxisRangeChange, which writes Upper.
        this._toBeUpdated.Lower = this._lower;
    }
}

internal partial class SetBytesChange : Change
{
    /// <summary>
    /// The byte array is held by reference, not copied, so edits the caller makes to it before
    /// Apply are what the box receives.
    /// </summary>
    private readonly byte[] _payload;
    private readonly SingleBox _toBeUpdated;
    public SetBytesChange( byte[] payload, SingleBox toBeUpdated )
    {
        this._payload = payload;
        this._toBeUpdated = toBeUpdated;
    }

    public bool IsUndoable { get { return true; } }
    public bool IsMergeable { get { return false; } }

    public void Apply()
    {
        this._toBeUpdated.Payload = this._payload;
    }
}

internal partial class CommitChange : Change
{
    private readonly SingleBox _toBeUpdated;
    /// <summary>
    /// Carries no value and only records which box to act on.
    /// </summary>
    public CommitChange( SingleBox toBeUpdated )
    {
        this._toBeUpdated = toBeUpdated;
    }

    public bool IsUndoable { get { return true; } }
    public bool IsMergeable { get { return false; } }

    public void Apply()
    {
        // Calls ApplyConfig when the change is applied, not when it is built.
        this._toBeUpdated.ApplyConfig();
    }
}

internal partial class AddSystemChange : Change
{
    private readonly ISystemSource _source;
    private readonly string _name;
    private readonly SystemModel _toBeUpdated;
    private readonly Orientation _orientation;
    private readonly Point _position;
    /// <summary>
    /// Holds everything AddBox needs: name, source, position and orientation, in the same order
    /// AddBox takes them.
    /// </summary>
    public AddSystemChange( string name, ISystemSource source, Point position, Orientation orientation, SystemModel toBeUpdated )
    {
        this._name = name;
        this._source = source;
        this._position = position;
        this._orientation = orientation;
        this._toBeUpdated = toBeUpdated;
    }

    public bool IsUndoable { get { return true; } }
    public bool IsMergeable { get { return false; } }

    public void Apply()
    {
        // Adds a box to the system model, and each further Apply calls AddBox again with the same
        // arguments.
        this._toBeUpdated.AddBox( this._name, this._source, this._position, this._orientation );
    }
}

internal partial class SetReferenceChange : Change
{
    private readonly Point _lower;
    private readonly SystemModel _toBeUpdated;
    public SetReferenceChange( Point lower, SystemModel toBeUpdated )
    {
        this._lower = lower;
        this._toBeUpdated = toBeUpdated;
    }

    public bool IsUndoable { get { return true; } }
    public bool IsMergeable { get { return false; } }

    public void Apply()
    {
        // Writes the system model's Lower, while SetBoundsChange writes its Upper.
        this._toBeUpdated.Lower = this._lower;
    }
}

internal partial class AddIndexChange : Change
{
    /// <summary>
    /// The position of the box that Apply removes from the system model.
    /// </summary>
    private readonly int _index;
    private readonly SystemModel _toBeUpdated;
    public AddIndexChange( int index, SystemModel toBeUpdated )
    {
        this._index = index;
        this._toBeUpdated = toBeUpdated;
    }

    public bool IsUndoable { get { return true; } }
    public bool IsMergeable { get { return false; } }

    public void Apply()
    {
        // Calls RemoveBoxAt, so this change removes a box rather than adding one. The index is
        // fixed at construction and is not adjusted if earlier boxes are removed first.
        this._toBeUpdated.RemoveBoxAt( this._index );
    }
}

internal partial class SetDefinitionChange : Change
{
    /// <summary>
    /// The definition that Apply installs on the system model.
    /// </summary>
    private readonly IDefinition _definition;
    private readonly SystemModel _toBeUpdated;
    public SetDefinitionChange( IDefinition definition, SystemModel toBeUpdated )
    {
        this._definition = definition;
        this._toBeUpdated = toBeUpdated;
    }

    public bool IsUndoable { get { return true; } }
    public bool IsMergeable { get { return false; } }

    public void Apply()
    {
        this._toBeUpdated.Definition = this._definition;
    }
}

internal partial class SetBoundsChange : Change
{
    private readonly Orientation _upper;
    private readonly SystemModel _toBeUpdated;
    public SetBoundsChange( Orientation upper, SystemModel toBeUpdated )
    {
        this._upper = upper;
        this._toBeUpdated = toBeUpdated;
    }

    public bool IsUndoable { get { return true; } }
    public bool IsMergeable { get { return false; } }

    public void Apply()
    {
        this._toBeUpdated.Upper = this._upper;
    }
}

internal partial class SetPayloadChange : Change
{
    /// <summary>
    /// Held by reference, like the other payload changes.
    /// </summary>
    private readonly byte[] _payload;
    private readonly SystemModel _toBeUpdated;
    public SetPayloadChange( byte[] payload, SystemModel toBeUpdated )
    {
        this._payload = payload;
        this._toBeUpdated = toBeUpdated;
    }

    public bool IsUndoable { get { return true; } }
    public bool IsMergeable { get { return false; } }

    public void Apply()
    {
        this._toBeUpdated.Payload = this._payload;
    }
}

internal partial class ResetChange : Change
{
    private readonly SystemModel _toBeUpdated;
    public ResetChange( SystemModel toBeUpdated )
    {
        this._toBeUpdated = toBeUpdated;
    }

    public bool IsUndoable { get { return true; } }
    public bool IsMergeable { get { return false; } }

    public void Apply()
    {
        // Calls ResetEngine when applied, and the change holds no state beyond its target.
        this._toBeUpdated.ResetEngine();
    }
}

internal partial class AddSeriesChange : Change
{
    /// <summary>
    /// AddBox receives the two doubles in first, second order, after the name, position and
    /// orientation.
    /// </summary>
    private readonly double _second;
    private readonly double _first;
    private readonly string _name;
    private readonly BoxCollection _toBeUpdated;
    private readonly Orientation _orientation;
    private readonly Point _position;
    public AddSeriesChange( string name, Point position, Orientation orientation, double first, double second, BoxCollection toBeUpdated )
    {
        this._name = name;
        this._position = position;
        this._orientation = orientation;
        this._first = first;
        this._second = second;
        this._toBeUpdated = toBeUpdated;
    }

    public bool IsUndoable { get { return true; } }
    public bool IsMergeable { get { return false; } }

    public void Apply()
    {
        // Unlike AddSystemChange, this passes no system source, only the two numbers.
        this._toBeUpdated.AddBox( this._name, this._position, this._orientation, this._first, this._second );
    }
}

internal partial class AddCountChange : Change
{
    /// <summary>
    /// The index given to the collection's RemoveBox.
    /// </summary>
    private readonly int _index;
    private readonly BoxCollection _toBeUpdated;
    public AddCountChange( int index, BoxCollection toBeUpdated )
    {
        this._index = index;
        this._toBeUpdated = toBeUpdated;
    }

    public bool IsUndoable { get { return true; } }
    public bool IsMergeable { get { return false; } }

    public void Apply()
    {
        // Removes through RemoveBox, while AddIndexChange removes from a system model through
        // RemoveBoxAt.
        this._toBeUpdated.RemoveBox( this._index );
    }
}

internal partial class SetIntervalChange : Change
{
    private readonly Orientation _upper;
    /// <summary>
    /// A box collection's Upper and Lower are set by this change and by SetStartChange.
    /// </summary>
    private readonly BoxCollection _toBeUpdated;
    public SetIntervalChange( Orientation upper, BoxCollection toBeUpdated )
    {
        this._upper = upper;
        this._toBeUpdated = toBeUpdated;
    }

    public bool IsUndoable { get { return true; } }
    public bool IsMergeable { get { return false; } }

    public void Apply()
    {
        this._toBeUpdated.Upper = this._upper;
    }
}

internal partial class SetStartChange : Change
{
    private readonly Point _lower;
    private readonly BoxCollection _toBeUpdated;
    public SetStartChange( Point lower, BoxCollection toBeUpdated )
    {
        this._lower = lower;
        this._toBeUpdated = toBeUpdated;
    }

    public bool IsUndoable { get { return true; } }
    public bool IsMergeable { get { return false; } }

    public void Apply()
    {
        this._toBeUpdated.Lower = this._lower;
    }
}

internal partial class ClearChange : Change
{
    private readonly BoxCollection _toBeUpdated;
    public ClearChange( BoxCollection toBeUpdated )
    {
        this._toBeUpdated = toBeUpdated;
    }

    public bool IsUndoable { get { return true; } }
    public bool IsMergeable { get { return false; } }

    public void Apply()
    {
        // Only the collection is captured, so UpdateAllBoxes is called without arguments.
        this._toBeUpdated.UpdateAllBoxes();
    }
}

internal partial class SetIndexChange : Change
{
    /// <summary>
    /// An int copied at construction and written to the frame model's Index.
    /// </summary>
    private readonly int _index;
    private readonly FrameModel _toBeUpdated;
    public SetIndexChange( int index, FrameModel toBeUpdated )
    {
        this._index = index;
        this._toBeUpdated = toBeUpdated;
    }

    public bool IsUndoable { get { return true; } }
    public bool IsMergeable { get { return false; } }

    public void Apply()
    {
        this._toBeUpdated.Index = this._index;
    }
}

internal partial class SetWindowChange : Change
{
    private readonly Orientation _upper;
    private readonly ArraySystem _toBeUpdated;
    /// <summary>
    /// The ArraySystem changes mirror the SingleBox ones: Upper is set here, and Lower, Payload and
    /// ApplyConfig are handled in the three that follow.
    /// </summary>
    public SetWindowChange( Orientation upper, ArraySystem toBeUpdated )
    {
        this._upper = upper;
        this._toBeUpdated = toBeUpdated;
    }

    public bool IsUndoable { get { return true; } }
    public bool IsMergeable { get { return false; } }

    public void Apply()
    {
        this._toBeUpdated.Upper = this._upper;
    }
}

internal partial class SetCenterChange : Change
{
    private readonly Point _lower;
    private readonly ArraySystem _toBeUpdated;
    public SetCenterChange( Point lower, ArraySystem toBeUpdated )
    {
        this._lower = lower;
        this._toBeUpdated = toBeUpdated;
    }

    public bool IsUndoable { get { return true; } }
    public bool IsMergeable { get { return false; } }

    public void Apply()
    {
        this._toBeUpdated.Lower = this._lower;
    }
}

internal partial class SetDataChange : Change
{
    private readonly byte[] _payload;
    /// <summary>
    /// Held by reference, so the array system receives the array's contents as they are at Apply
    /// time.
    /// </summary>
    private readonly ArraySystem _toBeUpdated;
    public SetDataChange( byte[] payload, ArraySystem toBeUpdated )
    {
        this._payload = payload;
        this._toBeUpdated = toBeUpdated;
    }

    public bool IsUndoable { get { return true; } }
    public bool IsMergeable { get { return false; } }

    public void Apply()
    {
        this._toBeUpdated.Payload = this._payload;
    }
}

internal partial class FinishChange : Change
{
    private readonly ArraySystem _toBeUpdated;
    public FinishChange( ArraySystem toBeUpdated )
    {
        this._toBeUpdated = toBeUpdated;
    }

    public bool IsUndoable { get { return true; } }
    public bool IsMergeable { get { return false; } }

    public void Apply()
    {
        // The same ApplyConfig call as CommitChange, made on an array system instead of a single
        // box.
        this._toBeUpdated.ApplyConfig();
    }
}
