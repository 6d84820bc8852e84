/*
 * Wraps one loudspeaker box made of an ArraySolver and a single-mode SoundSource, with position
 * and orientation kept in fields and mirrored to the solver. Payload exports the solver's
 * configuration as UTF-8 bytes. Setting Payload imports bytes, switches the solver to the imported
 * configuration and hands its first geometry to the source. Changes to the source or the
 * configuration are reported as XglcConfig under IBinarySeries, while Append and Write only return
 * Change objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;

public class SingleBox : CloneableBase, INode, IBinarySeries, IBounds
{
    private SoundSource source;
    private ArraySolver solver;
    private Orientation orientation;
    private Point position;
    private LoudspeakerView view;
    internal SingleBox() {}
    /// <summary>
    /// The order matters: the view is needed by CreateSolver, the solver supplies the starting
    /// position and orientation, and the source is built from the solver's first geometry before
    /// its changes are forwarded.
    /// </summary>
    internal SingleBox(LoudspeakerView loudspeakerView)
    {
        this.view = loudspeakerView;
        this.CreateSolver();
        this.position = new Point(this.solver.Instance.Position[0], this.solver.Instance.Position[1], this.solver.Instance.Position[2]);
        this.orientation = new Orientation(this.solver.Instance.Orientation[0], this.solver.Instance.Orientation[1], this.solver.Instance.Orientation[2]);
        this.source = new SoundSource(Mode.Loudspeaker, 0, loudspeakerView.Sources, this.solver.Instance.Config.Geometries[0], this.view.SpecSet, false, null, null);
        this.source.Changed += this.OnSourceChanged;
    }
    internal ArraySolver Solver { get { return this.solver; } }
    public Change Append(Point value)
    {
        return new SetOriginChange(value, this);
    }
    public Change Append(Orientation value)
    {
        return new SetAxisRangeChange(value, this);
    }
    public Change Write(byte[] value)
    {
        return new SetBytesChange(value, this);
    }
    public Point Lower
    {
        // Returns a new Point built from the stored values, so callers cannot change the field
        // through it.
        get { return new Point(this.position.ToArray()); }
        internal set
        {
            // An exact comparison per component; any difference stores the value, pushes it to the
            // solver and raises events, while an equal value does nothing.
            if (this.position[0] != value[0] || this.position[1] != value[1] || this.position[2] != value[2])
            {
                this.position = new Point(value[0], value[1], value[2]);
                this.solver.Instance.Position = new Point(this.position[0], this.position[1], this.position[2]);
                this.RaisePropertyChanged("Position", typeof(IBinarySeries));
                this.RaisePropertyChanged("Position", typeof(IBounds));
            }
        }
    }
    public Orientation Upper
    {
        get { return new Orientation(this.orientation.ToArray()); }
        internal set
        {
            if (this.orientation[0] != value[0] || this.orientation[1] != value[1] || this.orientation[2] != value[2])
            {
                this.orientation = new Orientation(value[0], value[1], value[2]);
                this.solver.Instance.Orientation = new Orientation(this.orientation[0], this.orientation[1], this.orientation[2]);
                this.RaisePropertyChanged("Orientation", typeof(IBinarySeries));
                this.RaisePropertyChanged("Orientation", typeof(IBounds));
            }
        }
    }
    public ISeriesStatistics Statistics
    {
        get { return this.source; }
    }
    /// <summary>
    /// Exports through a StreamWriter. Flush must run before ToArray, or buffered text would be
    /// missing from the bytes. The getter returns null instead of the bytes when the export result
    /// is not Success.
    /// </summary>
    public byte[] Payload
    {
        get
        {
            var array = new Byte[0];
            var stream = new MemoryStream();
            // false means no byte-order mark, so the bytes start directly with the exported text.
            var encoding = new UTF8Encoding(false);
            var writer = new StreamWriter(stream, encoding);
            ConfigResult result = ConfigImporter.Export(writer, this.view.SpecSet, this.solver.Instance.Config);
            writer.Flush();
            array = stream.ToArray();
            stream.Flush();
            if (result != ConfigResult.Success)
            {
                return null;
            }
            return array;
        }
        // Works in two stages, import and then config switch. Either a thrown error or an
        // unsuccessful result raises an Exception carrying the message, so the source update and
        // event happen only when both stages succeed. A null value throws from the MemoryStream
        // constructor before the import.
        internal set
        {
            ConfigError error;
            ImportedConfig config;
            var reader = new StreamReader(new MemoryStream(value));
            ConfigResult result;
            try {
                result = ConfigImporter.Import(reader, this.view.SpecSet, out config, out error);
            }
            catch (Exception exception)
            {
                throw new Exception("EASE.Base.GLL.GenSystemConfigImEx.ImportFromStreamReader() failed: " + exception.Message);
            }

            if(result != ConfigResult.Success)
            {
                throw new Exception("EASE.Base.GLL.GenSystemConfigImEx.ImportFromStreamReader() failed. " + error.Message);
            }

            var message = "";
            bool switched;
            try
            {
                switched = this.solver.Instance.SwitchConfig(this.view.SpecSet, config, out message);
            }
            catch (Exception exception)
            {
                throw new Exception("EASE.Base.GLL.GenSystemInstance.TrySwitchToNewConfig() failed: " + exception.Message);
            }

            if (!switched)
            {
                throw new Exception("EASE.Base.GLL.GenSystemInstance.TrySwitchToNewConfig() failed: " + message);
            }
            // After a successful switch, the source takes the new configuration's first geometry.
            this.source.UpdateConfig(this.solver.Instance.Config.Geometries[0]);

            this.RaisePropertyChanged("XglcConfig", typeof(IBinarySeries));
        }
    }
    public double Weight
    {
        // The weight is the source leader's damping.
        get { return this.source.Leader.Damping; }
    }
    public event ItemsChangedHandler ObjectsChanged;
    public event ItemsChangedHandler ObjectsReplaced;
    public event PropertyChangedHandler Changed;
    public IEnumerable<INode> GetObjects()
    {
        // The source is the only child node.
        return new List<INode> { this.source };
    }
    public IEnumerable<Type> GetObservedTypes()
    {
        return new List<Type> { typeof(IBinarySeries), typeof(IBounds) };
    }
    protected override void LockForCloneImpl()
    {
        this.source.LockForClone();
    }
    protected override void UnlockAfterCloneImpl()
    {
        this.source.UnlockAfterClone();
    }
    protected override Object GetEmptyClone()
    {
        return new SingleBox();
    }
    /// <summary>
    /// The cloned source is hooked to the clone's own handler, so the clone raises its own events.
    /// It receives the first geometry of the cloned solver's configuration.
    /// </summary>
    protected override void FillEmptyClone(Object clone, IDictionary<CloneKey, Object> clones)
    {
        var target = clone as SingleBox;
        target.view = this.view;
        target.solver = this.solver.Clone();
        target.position = new Point(this.position.ToArray());
        target.orientation = new Orientation(this.orientation.ToArray());
        target.source = this.source.Clone(clones) as SoundSource;
        target.source.Changed += target.OnSourceChanged;
        target.source.SetConfig(target.solver.Instance.Config.Geometries[0]);
    }

    protected void RaisePropertyChanged(String propertyName, Type type)
    {
        this.Changed?.Invoke(type, this, new PropertyChangedEventArgs(propertyName));
    }
    /// <summary>
    /// Selects a configuration for the view's spec set, then runs ApplyConfig.
    /// </summary>
    private void CreateSolver()
    {
        this.solver = new ArraySolver();
        this.solver.Instance.SwitchConfig(this.view.SpecSet);
        this.ApplyConfig();
    }
    /// <summary>
    /// Refreshes the solver, applies the spec set, then prepares it; it is internal so that callers
    /// can re-run this sequence.
    /// </summary>
    internal void ApplyConfig()
    {
        this.solver.Refresh();
        this.solver.Instance.ApplyConfig(this.view.SpecSet);
        this.solver.Prepare();
    }
    /// <summary>
    /// Any change on the source is reported as a configuration change of this box.
    /// </summary>
    private void OnSourceChanged(Type type, INode node, PropertyChangedEventArgs args)
    {
        this.RaisePropertyChanged("XglcConfig", typeof(IBinarySeries));
    }
    internal Change CreateViewSource()
    {
        // Returns a CommitChange bound to this box without changing it.
        return new CommitChange(this);
    }
}
