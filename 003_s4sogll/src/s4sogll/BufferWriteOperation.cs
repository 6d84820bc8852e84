/*
 * Defines two change objects that a context runs through Execute, and the interfaces of the part's
 * models. BufferWriteOperation puts a byte buffer into a SystemInstance's Data, and
 * CommitOperation makes that instance apply its configuration. When a change is given to
 * IContext.Load, it runs under the context's lock and is followed by every entry of Views. The
 * model interfaces expose state through properties, and their change methods return an IBoxView
 * instead of changing the model, so edits take the same Load path. IProcessor, which the grid
 * interfaces extend, is the evaluating side, and IFactory builds the three system types from a
 * loaded ProjectModel.
 */
using System;
using System.Collections.Generic;

namespace s4sogll {
	using s4ob;

	/// <summary>
	/// The array is kept by reference, so whatever the caller writes into it before Execute runs is
	/// what Data receives.
	/// </summary>
	internal class BufferWriteOperation : IBoxView {
		private readonly byte[] buffer;
		private readonly SystemInstance system;

		public BufferWriteOperation(byte[] buffer, SystemInstance system) {
			this.buffer = buffer;
			this.system = system;
		}

		/// <summary>
		/// IsReady is always true and IsFailed always false, because all the work happens
		/// synchronously inside Execute.
		/// </summary>
		public bool IsReady
			=> (true);

		public bool IsFailed
			=> (false);

		/// <summary>
		/// This only replaces Data, and nothing is applied yet; ApplyConfig, as CommitOperation
		/// runs it, has to follow for the new buffer to take effect.
		/// </summary>
		public void Execute() {
			system.Data = buffer;
		}
	}

	/// <summary>
	/// It holds nothing but the system, so one instance can sit in IContext.Views, which Load
	/// executes after every applied change.
	/// </summary>
	internal class CommitOperation : IBoxView {
		private readonly SystemInstance system;

		public CommitOperation(SystemInstance system) {
			this.system = system;
		}

		public bool IsReady
			=> (true);

		public bool IsFailed
			=> (false);

		public void Execute() {
			system.ApplyConfig();
		}
	}

	/// <summary>
	/// Because these are const, each value is compiled into every assembly that reads it, so a
	/// changed value reaches only code that is rebuilt.
	/// </summary>
	internal static class BuildInfo {
		internal const string Version = "1.18.0.117";
		internal const string Suffix = "";
		internal const string Year = "2021";
		internal const string Month = "5";
		internal const string Day = "11";
	}

	/// <summary>
	/// This interface is read-only and has no IBoxView-returning members, unlike the batch and
	/// source interfaces below.
	/// </summary>
	public interface IDataSet {
		string Title { get; }

		eaba.Amount Amount { get; }

		IEnumerable<Tuple<double, double, double, double, double, double>> Points { get; }

		Vector3 Start { get; }

		double Minimum { get; }

		double Maximum { get; }

		string Unit { get; }

		Vector3 Finish { get; }

		Vector3 Anchor { get; }

		bool IsOpen { get; }

		double Scale { get; }

		int Revision { get; }

		IDictionary<string, BoxSnapshot> ProductsByName { get; }

		IEnumerable<BoxSnapshot> Products { get; }

		IDictionary<string, IRegionInfo> RoutesByName { get; }
	}

	public interface IGridModel : IProcessor {
		IProductBatch Batch { get; }

		IList<IList<double>> CoordinateRows(int index);

		IList<IList<Vector3>> MomentRows(int index);

		IItemSource ItemAt(int index);
	}

	/// <summary>
	/// None of these mutators change the batch directly; each returns a change that takes effect
	/// only when its Execute runs, typically through IContext.Load.
	/// </summary>
	public interface IProductBatch : IPositioned {
		IProductDescriptor Descriptor { get; }

		int Size { get; }

		IList<IItemSource> Items { get; }

		byte[] Payload { get; }

		double Weight { get; }

		event PropertyChangedHandler Changed;

		/// <summary>
		/// Duration is the alias of Core.Vector3 from Aliases.cs, so this overload and ScheduleAt
		/// take the same type, and they are told apart only by their names.
		/// </summary>
		IBoxView ScheduleAt(Vector3 position);

		IBoxView ScheduleWithin(Duration duration);

		IBoxView Bind(IProductDescriptor descriptor);

		IBoxView Unbind(int index);

		IBoxView Compose(string name, IDataSet dataSet, Vector3 position, Duration duration);

		IBoxView Encode(byte[] data);
	}

	public interface IProductDescriptor {
		string Code { get; }

		string Label { get; }

		IEnumerable<string> Tags { get; }

		IEnumerable<IDataSet> Sources { get; }

		IEnumerable<Vector3> Moments { get; }

		IEnumerable<Duration> Durations { get; }

		eaba.Quantity Total { get; }
	}

	public interface ICoordinateSource {
		s3.BoxGain Key { get; }

		event PropertyChangedHandler Changed;
	}

	public interface IRouteSource {
		IRouteEntry Entry { get; }

		event PropertyChangedHandler Changed;

		IBoxView Route(IRouteEntry entry);
	}

	public interface IRouteEntry {
		eaba.Amount Value { get; }

		Vector3 Start { get; }

		string Title { get; }

		string Subtitle { get; }

		bool IsActive { get; }

		IEnumerable<FilterSlot> Steps { get; }

		Vector3 End { get; }

		double Score { get; }

		LimitRule Lower { get; }

		LimitRule Upper { get; }

		LimitRule Minimum { get; }

		LimitRule Maximum { get; }

		LimitRule Threshold { get; }

		IDictionary<string, LimitRule> LimitsByName { get; }

		/// <summary>
		/// Object's public ToString already satisfies this member, so it adds no requirement on
		/// implementers.
		/// </summary>
		string ToString();

		int Rank { get; }
	}

	public interface ILayerNode {
		IZoneGroup Head { get; }

		ISegmentIndex Footer { get; }

		ICoordinateSource Body { get; }

		string Caption { get; }

		event PropertyChangedHandler Changed;
	}

	public interface IRegionInfo {
		string Name { get; }

		string Kind { get; }

		IEnumerable<IZoneGroup> Children { get; }
	}

	public interface ISegmentIndex {
		Direction Forward { get; }

		IZoneDetail Backward { get; }

		Dictionary<int, ISegmentItem> ByIndex { get; }

		IBoxView Advance(Direction direction);

		IBoxView Retreat(IZoneDetail detail);

		event PropertyChangedHandler Changed;
	}

	public interface ISegmentItem {
		int Index { get; }

		string Text { get; }

		s3.BoxGain Key { get; }

		event PropertyChangedHandler Changed;
	}

	/// <summary>
	/// default(Priority) is None, the zero value.
	/// </summary>
	public enum Priority {
		None,

		Low,

		Normal,

		High
	}

	public interface IZoneGroup {
		Dictionary<string, IZoneDetail> Zones { get; }

		string Name { get; }

		int[] Codes { get; }

		bool IsEnabled { get; }

		string[] Aliases { get; }
	}

	public interface IZoneDetail {
		string Title { get; }

		string Description { get; }

		IDictionary<string, SignalFilters.ComplexSpectrum> Attributes { get; }
	}

	public interface IMeasurement {
		AccessMode Reading { get; }

		double Scale { get; }

		bool IsValid { get; }

		string Unit { get; }

		string Label { get; }

		double Offset { get; }

		bool IsWithin(double value);

		string Describe();
	}

	/// <summary>
	/// This interface repeats IGridModel's three members without Batch, and ISingleGrid and
	/// IGridOutlines below each carry a subset of them.
	/// </summary>
	public interface IGridWithPoints : IProcessor {
		IItemSource ItemAt(int index);

		IList<IList<double>> CoordinateRows(int index);

		IList<IList<Vector3>> MomentRows(int index);
	}

	public interface IPathSource : IPositioned {
		byte[] Data { get; }

		Vector3 Origin { get; }

		ITrackSource Sequence { get; }

		double CoordinateAt(int index);

		int IndexOf(double value);

		Vector3 MomentAt(int index);

		event PropertyChangedHandler Changed;

		IBoxView ScheduleAt(Vector3 position);

		IBoxView ScheduleWithin(Duration duration);

		IBoxView Encode(byte[] data);
	}

	public interface ITrackSource {
		int Count { get; }

		IRouteSource Summary { get; }

		IList<IItemSource> Items { get; }

		IList<Tuple<double, IMeasurement>> Forward { get; }

		IList<Tuple<double, IMeasurement>> Reverse { get; }

		double Span { get; }

		Vector3 Anchor { get; }

		event PropertyChangedHandler Changed;

		IBoxView Slice(int index);
	}

	public interface ISingleGrid : IProcessor {
		IItemSource ItemAt(int index);
	}

	public interface IGridOutlines : IProcessor {
		IList<IList<double>> CoordinateRows(int index);

		IList<IList<Vector3>> MomentRows(int index);
	}

	public interface IPartBatch : IPositioned {
		int Size { get; }

		IList<SoundSource> Parts { get; }

		double Weight { get; }

		event PropertyChangedHandler Changed;

		IBoxView ScheduleAt(Vector3 position);

		IBoxView ScheduleWithin(Duration duration);

		IBoxView Unbind(int index);

		/// <summary>
		/// Optional-parameter defaults are bound at the call site, so callers through this
		/// interface get 0 whatever default an implementer declares.
		/// </summary>
		IBoxView Compose(string name, Vector3 position, Duration duration, double low = 0, double high = 0);
	}

	public interface IPartSource : IPositioned {
		IItemSource Source { get; }

		byte[] Data { get; }

		double Weight { get; }

		event PropertyChangedHandler Changed;

		IBoxView ScheduleAt(Vector3 position);

		IBoxView ScheduleWithin(Duration duration);

		IBoxView Encode(byte[] data);
	}

	public interface IGroupSource {
		IRegionInfo Header { get; }

		IList<ILayerNode> Rows { get; }

		event PropertyChangedHandler Changed;

		IBoxView Apply(IRegionInfo region);
	}

	/// <summary>
	/// Each setter returns a change instead of writing the value. PriorityChanged reports a
	/// Priority separately from the general Changed event.
	/// </summary>
	public interface IItemSource {
		int Index { get; }

		Vector3 Start { get; }

		Duration Finish { get; }

		Vector3 Moment { get; }

		Tuple<string, double> Pair { get; }

		IEnumerable<Tuple<string, double>> Pairs { get; }

		IDataSet Record { get; }

		Dictionary<string, IDataSet> Records { get; }

		double Low { get; }

		double High { get; }

		IGroupSource Group { get; }

		IBoxView Append(Tuple<string, double> pair);

		IBoxView SetStart(Vector3 position);

		IBoxView SetFinish(Duration duration);

		IBoxView SetRecord(IDataSet record);

		IBoxView SetLow(double value);

		IBoxView SetHigh(double value);

		event Action<Priority> PriorityChanged;

		event PropertyChangedHandler Changed;
	}

	/// <summary>
	/// This is s4sogll.Direction, which is distinct from the s3.Direction that IProcessor's methods
	/// take, so the two are not interchangeable.
	/// </summary>
	public enum Direction {
		Ascending, 
		Descending 
	}

	/// <summary>
	/// A default-initialised AccessMode is None.
	/// </summary>
	public enum AccessMode {
		None,
		Read,
		Write,
		Append,
		Truncate,
		Exclusive,
		NamedMaxCount,
		MinCount
	}

	internal enum LogLevel {
		Trace,

		Debug,

		Info,

		Warning
	}

	public interface IPositioned {
		Vector3 Position { get; }

		Duration Extent { get; }
	}

	/// <summary>
	/// Together with IResolver this forms two steps: an s3.BoxGain key maps to an s3.AudioBuffer,
	/// which a resolver turns into a SignalFilters.ComplexSpectrum.
	/// </summary>
	public interface IMapper {
		s3.AudioBuffer Lookup(s3.BoxGain key);
	}

	public interface IResolver {
		SignalFilters.ComplexSpectrum Retrieve(s3.AudioBuffer buffer);
	}

	public interface IProcessor {
		IContext Context { get; }

		event Action Refreshed;

		/// <summary>
		/// Evaluate covers one index and Aggregate covers a pair, while Measure takes no index. All
		/// three hand back their results through out parameters, which are set on every return.
		/// </summary>
		void Evaluate(int index, Vector3 position, s3.Direction direction, bool flag, s3.Precision precision, out s3.AudioBuffer buffer, out double value);

		void Aggregate(int first, int second, Vector3 position, s3.Direction direction, bool flag, s3.Precision precision, out s3.AudioBuffer buffer, out double value);

		void Measure(Vector3 position, s3.Direction direction, bool flag, s3.Precision precision, out s3.AudioBuffer buffer);

		/// <summary>
		/// Compare works over the whole processor and Project over one index with selected indices.
		/// Both yield a lower and an upper s3.Bounds plus a minimum and a maximum.
		/// </summary>
		void Compare(bool flag, s3.Precision precision, eaba.RenderSettings settings, out s3.Bounds lower, out s3.Bounds upper, out double minimum, out double maximum);

		void Project(int index, int[] indices, bool flag, s3.Precision precision, eaba.RenderSettings settings, out s3.Bounds lower, out s3.Bounds upper, out double minimum, out double maximum);

		IList<IList<ILayerNode>> Layers();

		IProcessor Clone();

		IList<IList<IList<double>>> Cube();

		IList<IList<IList<Vector3>>> Lattice();

		IList<double> Weights();
	}

	/// <summary>
	/// Each method builds a different system type from the same loaded ProjectModel, and the caller
	/// chooses which one to call.
	/// </summary>
	public interface IFactory {
		ClusterLoader CreateQuery(eaba.ProjectModel model);

		LinearArraySystem CreateFilter(eaba.ProjectModel model);

		LoudspeakerSystem CreateSorter(eaba.ProjectModel model);
	}
}
