/*
 * Turns the speaker arrays, frequency groups, filter designs and objective settings into
 * per-channel filter responses through a chain of compute sinks. FilterChannelBuilderSink
 * intersects each frequency group's bands with a plane built from the first array, then merges and
 * orders the pieces. It stores them as FilterChannel entries with level ramps in a
 * FilterChannelCollection. FilterParameterSink fills FilterParameters from the first array and the
 * settings: height, tilt angle, model code, rolloff and gain. FilterOptimizationSink depends on
 * both, packs them into a flat constraint array and runs the native optimizer through
 * NativeOptimizerBridge on a background task. It then writes the resulting complex responses,
 * keyed by speaker position, into the optimization config.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace jalverix
{
    /// <summary>
    /// Holder of the scalar optimizer inputs, written by FilterParameterSink and read by
    /// FilterOptimizationSink. The setters only assign, so writers bracket them with BeginUpdate
    /// and EndUpdate.
    /// </summary>
    internal class FilterParameters : s4ob.DataObjectBase {
        private double height;
        private double angle;
        private System.Collections.Generic.List<FilterChannel> channels;
        private s4co.PlanePoint origin;
        private bool isSteep;
        private short modelType;
        private double gain;
        internal FilterParameters() : base(S4.ObjectModel.Interfaces.DataObjectType.NeedsSynchronization) {
            base.EndChange();
        }
        internal double Height {
            get {
                return height;
            }
            set {
                height = value;
            }
        }
        internal double Angle {
            get {
                return angle;
            }
            set {
                angle = value;
            }
        }
        /// <summary>
        /// Both directions copy the list, so the stored channels can't be changed through a
        /// returned collection or through the collection that was assigned. Setting null throws
        /// from the List constructor.
        /// </summary>
        internal System.Collections.Generic.ICollection<FilterChannel> Channels {
            get {
                return new System.Collections.Generic.List<FilterChannel>(channels);
            }
            set {
                channels = new System.Collections.Generic.List<FilterChannel>(value);
            }
        }
        internal s4co.PlanePoint Origin {
            get {
                return origin;
            }
            set {
                origin = value;
            }
        }
        internal bool IsSteep {
            get {
                return isSteep;
            }
            set {
                isSteep = value;
            }
        }
        internal short ModelType {
            get {
                return modelType;
            }
            set {
                modelType = value;
            }
        }
        internal double Gain {
            get {
                return gain;
            }
            set {
                gain = value;
            }
        }
    }
    /// <summary>
    /// Recomputes every field of FilterParameters from the first speaker array, the objective
    /// settings and the channel collection. Only Arrays[0] is consulted for geometry and model
    /// type.
    /// </summary>
    internal class FilterParameterSink : s4ob.OptimizerBase {
        private readonly System.Collections.Generic.Dictionary<string, short> modelTypes;
        private readonly ISpeakerArrayCollection speakerArrays;
        private readonly IObjectiveSettings objectiveSettings;
        private readonly FilterChannelCollection filterChannels;
        private readonly FilterParameters filterParameters;
        internal FilterParameterSink(ISpeakerArrayCollection arrays, IObjectiveSettings settings, FilterChannelCollection channels, FilterParameters parameters) : base(parameters) {
            speakerArrays = arrays;
            objectiveSettings = settings;
            filterChannels = channels;
            filterParameters = parameters;
            base.AddDependency(speakerArrays);
            base.AddDependency(objectiveSettings);
            base.AddDependency(filterChannels);
            // Known model substrings mapped to the short code later handed to the native
            // initializer. Matching is by substring, so a key contained in a longer key could
            // match the wrong entry.
            modelTypes = new System.Collections.Generic.Dictionary<string, short>();
            modelTypes["QFlex8"] = (short)1;
            modelTypes["QFlex16"] = (short)2;
            modelTypes["QFlex24"] = (short)3;
            modelTypes["QFlex32"] = (short)4;
            modelTypes["QFlex40"] = (short)5;
            modelTypes["QFlex48"] = (short)6;
            modelTypes["QFlex64"] = (short)7;
            base.Update();
        }
        protected override void Terminate() {
        }
        protected override void UpdateSink(System.Collections.Generic.IList<s4ob.IComputeNode> changed) {
            // Every field is recomputed on each change, regardless of which dependency appears in
            // changed.
            filterParameters.BeginUpdate();
            UpdateHeight();
            UpdateAngle();
            UpdateChannels();
            UpdateOrigin();
            UpdateSteepness();
            UpdateModelType();
            UpdateGain();
            filterParameters.EndUpdate();
        }
        private void UpdateHeight() {
            // Height is the raw Z of the first array's center, with no offset applied.
            filterParameters.Height = speakerArrays.Arrays[0].Center.Z;
        }
        private void UpdateAngle() {
            s4co.ColorVector direction = speakerArrays.Arrays[0].Direction;
            s4co.ColorVector horizontal = new s4co.ColorVector(direction.X, direction.Y, 0.0);
            // The instance Separation between the direction and its horizontal projection is
            // scaled by 180/π and signed by direction.Z. Upward tilt is positive, downward
            // negative, and a level direction gives 0 because Math.Sign(0) is 0. For example, a
            // separation of π/6 on a downward direction yields -30.
            filterParameters.Angle = Math.Sign(direction.Z) * horizontal.Separation(direction) * 180.0 / Math.PI;
        }
        private void UpdateChannels() {
            filterParameters.Channels = filterChannels.Entries;
        }
        private void UpdateOrigin() {
            // Origin is always (0, 0) in lateral/vertical plane coordinates.
            filterParameters.Origin = new s4co.PlanePoint(0.0, 0.0);
        }
        private void UpdateSteepness() {
            // Only the Steep rolloff sets the flag; any other mode counts as not steep.
            filterParameters.IsSteep = objectiveSettings.Rolloff == RolloffMode.Steep;
        }
        private void UpdateModelType() {
            string channelGroupName = speakerArrays.Arrays[0].TypeName;
            // Keys are tried in dictionary enumeration order and the first substring hit wins.
            // string.Contains is ordinal and case-sensitive, so a type name in different casing
            // matches nothing.
            foreach (string text in modelTypes.Keys) {
                if (channelGroupName.Contains(text)) {
                    filterParameters.ModelType = modelTypes[text];
                    return;
                }
            }
            // No key matched, so no model code can be chosen and the whole update throws.
            throw new Exception("Drarovo Optimizer: filter channel group type name does not contain correct QFlex type name.");
        }
        private void UpdateGain() {
            filterParameters.Gain = objectiveSettings.Gain;
        }
    }
    /// <summary>
    /// Orders segments by the bearing of their start point around a fixed center. Equal bearings
    /// compare as 0, and since List.Sort is unstable, such segments may end up in either order.
    /// </summary>
    internal class ChannelPointComparer : System.Collections.Generic.IComparer<s4ge.EdgeSegment> {
        private readonly s4co.ColorVector center;
        internal ChannelPointComparer(s4co.ColorVector center) {
            this.center = center;
        }
        public int Compare(s4ge.EdgeSegment first, s4ge.EdgeSegment second) {
            if (first.Start.Bearing(center) < second.Start.Bearing(center)) {
                return -1;
            }
            if (first.Start.Bearing(center) == second.Start.Bearing(center)) {
                return 0;
            }
            return 1;
        }
    }
    /// <summary>
    /// Runs the native optimization whenever the arrays, parameters or channels change. It
    /// publishes a dictionary of filter transforms keyed by speaker position into the optimization
    /// config.
    /// </summary>
    internal class FilterOptimizationSink : s4ob.OptimizerBase {
        /// <summary>
        /// Each filter channel contributes this many values to the constraint array. The same count
        /// is passed to the native optimizer alongside the channel count.
        /// </summary>
        private const int NumberOfParametersPerHP = 7;
        private readonly ISpeakerArrayCollection speakerArrays;
        private readonly FilterParameters filterParameters;
        private readonly FilterChannelCollection filterChannels;
        private readonly IOptimizationConfig optimizationConfig;
        /// <summary>
        /// Set on the background task by ReadResponses and read by ApplyResponses only after that
        /// task has completed.
        /// </summary>
        private s4si.FrequencyAxis frequencyAxis;
        private System.Threading.Tasks.Task<double[]> optimizationTask;
        public FilterOptimizationSink(ISpeakerArrayCollection arrays, FilterParameters parameters, FilterChannelCollection channels, IOptimizationConfig config) : base(config) {
            speakerArrays = arrays;
            filterParameters = parameters;
            filterChannels = channels;
            optimizationConfig = config;
            base.AddDependency(speakerArrays);
            base.AddDependency(filterParameters);
            base.AddDependency(filterChannels);
            base.Update();
        }
        protected override void Terminate() {
        }
        protected override void UpdateSink(System.Collections.Generic.IList<s4ob.IComputeNode> changed) {
            // The matching EndUpdate is reached only after the results have been applied.
            optimizationConfig.BeginUpdate();
            // Displayed progress value, eased toward 1 on each poll.
            float a = 0f;
            // Waits for any earlier run to finish first, so only one native optimization runs at a
            // time.
            optimizationTask?.Wait();
            // The native work runs on a thread-pool task while this thread polls, so the caller
            // still blocks until it finishes.
            optimizationTask = System.Threading.Tasks.Task.Run<double[]>(new System.Func<double[]>(RunInBackground));
            while (!optimizationTask.IsCompleted) {
                // If the sink is disposed mid-run, polling stops and the result is dropped. The
                // task itself is not cancelled.
                if (base.IsDisposed) {
                    return;
                }
                // Every 100 ms the progress closes one thirtieth of its remaining gap to 1:
                // 0.0333, then 0.0656, then about 0.0967. It approaches 1 but never reaches it
                // until the explicit final report.
                a += (1f - a) / 30f;
                optimizationConfig.ReportProgress(a);
                System.Threading.Tasks.Task.Delay(100).Wait();
            }
            optimizationConfig.ReportProgress(1f);
            System.Threading.Tasks.Task.Delay(200).Wait();
            // Task.Result rethrows any exception from the background run wrapped in an
            // AggregateException.
            ApplyResponses(optimizationTask.Result);
            optimizationConfig.EndUpdate();
        }
        /// <summary>
        /// The native calls must run in this order: initialize, run the optimizer with geometry and
        /// constraints, then read frequencies and responses.
        /// </summary>
        private double[] Optimize() {
            InitializeSolver();
            ConfigureSolver();
            return ReadResponses();
        }
        private void InitializeSolver() {
            NativeOptimizerBridge.InitializeNative(filterParameters.ModelType);
        }
        private void ConfigureSolver() {
            // The steep flag travels as 1.0 or 0.0, and the origin is split into its lateral and
            // vertical parts.
            NativeOptimizerBridge.RunNative(filterParameters.Height, filterParameters.Angle, filterChannels.Entries.Count, NumberOfParametersPerHP, BuildConstraints(), filterParameters.Origin.Lateral, filterParameters.Origin.Vertical, filterParameters.IsSteep ? 1.0 : 0.0, filterParameters.Gain);
        }
        private double[] ReadResponses() {
            // Frequencies reported by the native solver define the axis on which every coefficient
            // set in ApplyResponses is sampled.
            double[] frequencies = NativeOptimizerBridge.GetNativeResults();
            frequencyAxis = new s4si.SampledFrequencyAxis(frequencies);
            // The count here sums the channels of all arrays. ComputeResponses requires it to
            // equal the native tweeter plus woofer count.
            return NativeOptimizerBridge.ComputeResponses(CountChannels(), frequencies);
        }
        private int CountChannels() {
            int channelCount = 0;
            foreach (ChannelGroupSet item in speakerArrays.Arrays) {
                channelCount += item.ChannelCount;
            }
            return channelCount;
        }
        private double[] BuildConstraints() {
            // One block per field, with one slot per channel. With 3 channels the array has 21
            // entries: start laterals at 0..2, end laterals at 3..5, start verticals 6..8, end
            // verticals 9..11, start levels 12..14, end levels 15..17 and active flags 18..20.
            double[] constraints = new double[NumberOfParametersPerHP * filterChannels.Entries.Count];
            // i is fixed at the channel count for the whole loop and serves as the block stride.
            for (int i = filterChannels.Entries.Count, idx = 0; idx < i; idx++) {
                FilterChannel channel = filterChannels.Entries[idx];
                constraints[idx] = channel.StartPoint.Lateral;
                constraints[i + idx] = channel.EndPoint.Lateral;
                constraints[2 * i + idx] = channel.StartPoint.Vertical;
                constraints[3 * i + idx] = channel.EndPoint.Vertical;
                constraints[4 * i + idx] = channel.StartLevel.Value;
                constraints[5 * i + idx] = channel.EndLevel.Value;
                constraints[6 * i + idx] = channel.IsActive ? 1.0 : 0.0;
            }
            return constraints;
        }
        /// <summary>
        /// Unpacks the flat result as consecutive (real, imaginary) pairs, one pair per frequency
        /// bin, channel after channel, covering only the first array's channels. With 2 channels
        /// and 3 bins, values 0..5 fill channel 0 and values 6..11 fill channel 1.
        /// </summary>
        private void ApplyResponses(double[] values) {
            System.Collections.Generic.Dictionary<s4co.ISpeakerId, IFilterTransform> responses = new System.Collections.Generic.Dictionary<s4co.ISpeakerId, IFilterTransform>();
            int valueIndex = 0;
            for (int idx = 0; idx < speakerArrays.Arrays[0].ChannelCount; idx++) {
                s4si.IFilterCoefficient coefficients = new s4si.IFilterCoefficient(frequencyAxis);
                for (int bin = 0; bin < coefficients.Count; bin++) {
                    coefficients[bin] = new System.Numerics.Complex(values[valueIndex], values[valueIndex + 1]);
                    valueIndex += 2;
                }
                IReceiverEntry entry = speakerArrays.Arrays[0].GetChannel(idx);
                // Dictionary.Add throws if two channels share a position.
                responses.Add(entry.Position, new FilterTransform(coefficients));
            }
            // The whole dictionary replaces Configs in a single assignment.
            optimizationConfig.Configs = responses;
        }
        private double[] RunInBackground() {
            return Optimize();
        }
    }
    /// <summary>
    /// Wraps the native optimizer entry points. Each returns a status code that Check turns into an
    /// exception carrying the native error text.
    /// </summary>
    internal static class NativeOptimizerBridge {
        public static void InitializeNative(double height) {
            // The three setup calls run in this order and stop at the first failure, because Check
            // throws.
            Check(() => NelsonInterop.Nelson_MatLabInit());
            Check(() => NelsonInterop.Nelson_Initial_Check());
            Check(() => NelsonInterop.Nelson_Setup_Speaker(height));
        }
        public static unsafe void RunNative(double height, double angle, int numberOfFilterChannels, int numberOfParameters, double[] constraints, double originLateral, double originVertical, double steepEnabled, double gain) {
            // The constraint array is pinned only during this call, so the pointer is valid only
            // while it runs.
            fixed (double* c = constraints) {
                Check(NelsonInterop.Nelson_Optimizer(height, angle, numberOfFilterChannels, numberOfParameters, c, originLateral, originVertical, steepEnabled, gain, 0.0));
            }
        }
        public static unsafe double[] GetNativeResults() {
            // The native side receives a capacity of 300 doubles and reports in count how many it
            // wrote; only those are copied out.
            int bufferSize = 300;
            double[] result;
            fixed (double* buffer = new double[bufferSize]) {
                int count;
                Check(NelsonInterop.Nelson_Get_Frequencies(bufferSize, &count, buffer));
                result = new double[count];
                for (int i = 0; i < count; i++) {
                    result[i] = buffer[i];
                }
            }
            return result;
        }
        public static unsafe double[] ComputeResponses(int numberOfRawFilterChannels, double[] filterChannels) {
            // note: numberOfRawFilterChannels does not mean group of channels - it
            // means number of channels present in groups of channels
            int tweeterCount;
            int wooferCount;
            // The native side reports its tweeter and woofer counts. Their sum must equal the
            // caller's channel count, or the call throws before any buffer is allocated.
            Check(NelsonInterop.Nelson_Get_Nchannels(&tweeterCount, &wooferCount));
            if (tweeterCount + wooferCount != numberOfRawFilterChannels) {
                throw new System.Exception("Number of channels from filter channel groups does not match the sum of numbers of woofers and tweeters in the QFlex device used.");
            }
            // Each of the four result matrices is one contiguous array, with a row of
            // filterChannels.Length values per channel.
            double[] tweeterReal = new double[tweeterCount * filterChannels.Length];
            double[] tweeterImag = new double[tweeterCount * filterChannels.Length];
            double[] wooferReal= new double[wooferCount * filterChannels.Length];
            double[] wooferImag = new double[wooferCount * filterChannels.Length];
            // The header carries the tweeter count, the woofer count and the row length. It also
            // carries the input values and the row-pointer tables for tweeter real, tweeter
            // imaginary, woofer real and woofer imaginary parts.
            NativeSfHeader channels = default(NativeSfHeader);
            fixed (double* filterChannelsPtr = filterChannels) {
                channels.Frames = tweeterCount;
                channels.Rows = wooferCount;
                channels.Channels = filterChannels.Length;
                channels.Input = (System.IntPtr)filterChannelsPtr;
                fixed (double* tweeterRealPtr = tweeterReal) {
                    // In the row-pointer table, entry idx points at the start of row idx; for
                    // example, with 3 values per row, row 2 starts at element 6.
                    fixed (double** tweeterRealPtrs = new double*[tweeterCount]) {
                        for (int idx = 0; idx < tweeterCount; idx++) {
                            tweeterRealPtrs[idx] = tweeterRealPtr + idx * filterChannels.Length;
                        }
                        channels.Output = (System.IntPtr)tweeterRealPtrs;
                        fixed (double* tweeterImagPtr = tweeterImag) {
                            fixed (double** tweeterImagPtrs = new double*[tweeterCount]) {
                                for (int idx = 0; idx < tweeterCount; idx++) {
                                    tweeterImagPtrs[idx] = tweeterImagPtr + idx * filterChannels.Length;
                                }
                                channels.Handle = (System.IntPtr)tweeterImagPtrs;
                                fixed (double* wooferRealPtr = wooferReal) {
                                    fixed (double** wooferRealPtrs = new double*[wooferCount]) {
                                        for (int idx = 0; idx < wooferCount; idx++) {
                                            wooferRealPtrs[idx] = wooferRealPtr + idx * filterChannels.Length;
                                        }
                                        channels.Context = (System.IntPtr)wooferRealPtrs;
                                        fixed (double* wooferImagPtr = wooferImag) {
                                            fixed (double** wooferImagPtrs = new double*[wooferCount]) {
                                                for (int idx = 0; idx < wooferCount; idx++) {
                                                    wooferImagPtrs[idx] = wooferImagPtr + idx * filterChannels.Length;
                                                }
                                                channels.Buffer = (System.IntPtr)wooferImagPtrs;
                                                // The native call runs while every array and pointer
                                                // table is still pinned by the enclosing fixed
                                                // blocks.
                                                Check(NelsonInterop.Nelson_SF_Response(&channels));
                                                return Interleave(tweeterReal, tweeterImag, wooferReal, wooferImag);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Emits all tweeter values, then all woofer values, each as a real/imaginary pair, keeping
        /// row order. With 1 tweeter, 1 woofer and 2 values per row, the result is tR0 tI0 tR1 tI1
        /// wR0 wI0 wR1 wI1.
        /// </summary>
        private static double[] Interleave(double[] tweeterReal, double[] tweeterImag, double[] wooferReal, double[] wooferImag) {
            double[] result = new double[2 * (tweeterReal.Length + wooferReal.Length)];
            int index = 0;
            for (int idx = 0; idx < tweeterReal.Length; idx++) {
                result[index] = tweeterReal[idx];
                result[index + 1] = tweeterImag[idx];
                index += 2;
            }
            for (int idx = 0; idx < wooferReal.Length; idx++) {
                result[index] = wooferReal[idx];
                result[index + 1] = wooferImag[idx];
                index += 2;
            }
            return result;
        }
        /// <summary>
        /// Reads bytes up to the first zero or the end of the buffer, mapping each byte to the char
        /// with the same code, so multi-byte encodings are not decoded.
        /// </summary>
        private static string ReadMessage(byte[] bufferBytes) {
            var characters = new System.Collections.Generic.List<char>();
            for (int i = 0; i < bufferBytes.Length; i++) {
                if (bufferBytes[i]== 0) {
                    break;
                }
                characters.Add((char)bufferBytes[i]);
            }
            return new string(characters.ToArray());
        }
        /// <summary>
        /// Invokes the native call immediately and checks its status.
        /// </summary>
        private static void Check(System.Func<int> soundSysOptErrno) {
            Check(soundSysOptErrno());
        }
        private static unsafe void Check(int soundSysOptErrno) {
            // Any status other than Success (1) is a failure. The native error text, read into a
            // 1000-byte buffer, becomes the exception message.
            if (soundSysOptErrno != Success) {
                byte[] buffer = new byte[1000];
                fixed (byte* ptr = buffer) {
                    NelsonInterop.Nelson_Get_Error(ptr, buffer.Length);
                }
                throw new System.Exception(ReadMessage(buffer));
            }
        }
        public static readonly int Success = 1;
    }
    /// <summary>
    /// One straight piece of a frequency band on the array's plane. It holds the plane coordinates
    /// of both ends, the decibel level at each end, and an active flag sent to the optimizer as 1.0
    /// or 0.0.
    /// </summary>
    internal class FilterChannel {
        private s4co.PlanePoint startPoint;
        private s4co.PlanePoint endPoint;
        private s4si.DecibelValue startLevel;
        private s4si.DecibelValue endLevel;
        private bool isActive;
        internal s4co.PlanePoint StartPoint {
            get {
                return startPoint;
            }
            set {
                startPoint = value;
            }
        }
        internal s4co.PlanePoint EndPoint {
            get {
                return endPoint;
            }
            set {
                endPoint = value;
            }
        }
        internal s4si.DecibelValue StartLevel {
            get {
                return startLevel;
            }
            set {
                startLevel = value;
            }
        }
        internal s4si.DecibelValue EndLevel {
            get {
                return endLevel;
            }
            set {
                endLevel = value;
            }
        }
        internal bool IsActive {
            get {
                return isActive;
            }
            set {
                isActive = value;
            }
        }
    }
    /// <summary>
    /// Holds the built filter channels and, in Indices, how many channels each frequency group
    /// contributed.
    /// </summary>
    internal class FilterChannelCollection : s4ob.DataObjectBase, IStageBuffer, s4ob.IComputeNode, IProgressNotifier {
        private System.Collections.Generic.List<FilterChannel> entries;
        private System.Collections.Generic.List<int> indices = new System.Collections.Generic.List<int>();
        public FilterChannelCollection() : base(S4.ObjectModel.Interfaces.DataObjectType.None) {
        }
        public System.Collections.Generic.IList<FilterChannel> Entries {
            get {
                // Returns a read-only view over the current list, not a copy. A later Entries
                // assignment replaces the list, so an earlier view keeps the old contents.
                return entries.AsReadOnly();
            }
            set {
                // The incoming sequence is copied, and Progress is raised even if the contents did
                // not change.
                entries = value.ToList();
                s4co.EventRaiser.Raise(Progress);
            }
        }
        /// <summary>
        /// Counts only active channels; before any Entries assignment it returns 0.
        /// </summary>
        public int Length {
            get {
                int activeCount = 0;
                if (entries != null) {
                    foreach (FilterChannel channel in entries) {
                        if (channel.IsActive) {
                            activeCount++;
                        }
                    }
                }
                return activeCount;
            }
        }
        public System.Collections.Generic.List<int> Indices {
            get {
                return new System.Collections.Generic.List<int>(indices);
            }
            set {
                // A change notification is raised only when the new counts differ element by
                // element from the stored ones.
                if (!SequenceEquals(indices, value)) {
                    indices = new System.Collections.Generic.List<int>(value);
                    base.PropertyValueChanged("NumberOfVenueItemsInArea");
                }
            }
        }
        public bool IsActive {
            get {
                return Length == 0;
            }
        }
        public event System.Action Progress;
        /// <summary>
        /// The comparison is order-sensitive: [1, 2] and [2, 1] count as different.
        /// </summary>
        private bool SequenceEquals(System.Collections.Generic.List<int> first, System.Collections.Generic.List<int> second) {
            if (first.Count != second.Count) {
                return false;
            }
            for (int i = 0; i < first.Count; i++) {
                if (first[i] != second[i]) {
                    return false;
                }
            }
            return true;
        }
    }
    /// <summary>
    /// Rebuilds the filter channel collection from scratch whenever the arrays, frequency groups,
    /// filter designs or objective settings change.
    /// </summary>
    internal class FilterChannelBuilderSink : s4ob.OptimizerBase {
        private readonly ISpeakerArrayCollection speakerArrays;
        private readonly IFrequencyGroupCollection frequencyGroups;
        private readonly IFilterDesignCollection filterDesigns;
        private readonly IObjectiveSettings objectiveSettings;
        private readonly FilterChannelCollection filterChannels;
        internal FilterChannelBuilderSink(ISpeakerArrayCollection arrays, IFrequencyGroupCollection groups, IFilterDesignCollection designs, IObjectiveSettings settings, FilterChannelCollection channels) : base(channels) {
            speakerArrays = arrays;
            frequencyGroups = groups;
            filterDesigns = designs;
            objectiveSettings = settings;
            filterChannels = channels;
            base.AddDependency(speakerArrays);
            base.AddDependency(frequencyGroups);
            base.AddDependency(filterDesigns);
            base.AddDependency(objectiveSettings);
            base.Update();
        }
        protected override void Terminate() {
        }
        protected override void UpdateSink(System.Collections.Generic.IList<s4ob.IComputeNode> changed) {
            filterChannels.BeginUpdate();
            BuildChannels();
            filterChannels.EndUpdate();
        }
        private void BuildChannels() {
            System.Collections.Generic.List<FilterChannel> channels = new System.Collections.Generic.List<FilterChannel>();
            System.Collections.Generic.List<int> channelCounts = new System.Collections.Generic.List<int>();
            s4co.ColorVector direction = speakerArrays.Arrays[0].Direction;
            // The plane is built from the first array's center, its direction and the vertical
            // axis, and each band is intersected with it.
            s4ge.ProjectionPlane plane = new s4ge.ProjectionPlane(speakerArrays.Arrays[0].Center, direction, new s4co.ColorVector(0.0, 0.0, 1.0));
            // Frequency group i is paired with filter design i by index, so the design list needs
            // at least as many entries as there are groups.
            for (int i = 0; i < frequencyGroups.Groups.Count; i++) {
                // Steep rolloff drops woofer groups and shallow rolloff drops tweeter groups. A
                // dropped group still records 0, so Indices keeps exactly one count per group.
                // Because && binds tighter than ||, the two clauses are separate cases.
                if (objectiveSettings.Rolloff == RolloffMode.Steep && filterDesigns.Designs[i].Kind == InputKind.Woofer || objectiveSettings.Rolloff == RolloffMode.Shallow && filterDesigns.Designs[i].Kind == InputKind.Tweeter) {
                    channelCounts.Add(0);
                } else {
                    System.Collections.Generic.List<s4ge.EdgeSegment> segments = new System.Collections.Generic.List<s4ge.EdgeSegment>();
                    foreach (s4ge.IFrequencyBand band in frequencyGroups.Groups[i].Bands) {
                        s4ge.EdgeSegment segment = band.Intersect(plane);
                        // Bands that don't cross the plane give null and are skipped.
                        if (segment != null) {
                            segments.Add(segment);
                        }
                    }
                    System.Collections.Generic.List<FilterChannel> groupChannels = CreateChannels(segments, i);
                    channelCounts.Add(groupChannels.Count);
                    channels.AddRange(groupChannels);
                }
            }
            // Indices is set before Entries, so the Progress event raised by Entries fires once
            // the counts are already current.
            filterChannels.Indices = channelCounts;
            filterChannels.Entries = channels;
        }
        private System.Collections.Generic.List<FilterChannel> CreateChannels(System.Collections.Generic.List<s4ge.EdgeSegment> segments, int designIndex) {
            System.Collections.Generic.List<FilterChannel> channels = new System.Collections.Generic.List<FilterChannel>();
            if (segments.Count > 0) {
                System.Collections.Generic.List<s4ge.EdgeSegment> merged = MergeSegments(segments);
                System.Collections.Generic.List<s4ge.EdgeSegment> sorted = SortSegments(merged);
                // Total length is the straight distance from the first sorted start to the last
                // sorted end, and it scales the levels along the group.
                double totalLength = s4co.ColorVector.Separation(sorted[0].Start, sorted[sorted.Count - 1].End);
                foreach (s4ge.EdgeSegment segment in sorted) {
                    FilterChannel channel = new FilterChannel();
                    channel.StartPoint = ToPlanePoint(segment.Start);
                    channel.EndPoint = ToPlanePoint(segment.End);
                    // Only segments with both ends on the non-negative lateral side, meaning not
                    // behind the array center along its direction, become channels. The group's
                    // channel count can therefore be smaller than its segment count.
                    if (channel.StartPoint.Lateral >= 0.0) {
                        if (channel.EndPoint.Lateral >= 0.0) {
                            double range = filterDesigns.Designs[designIndex].Range.Value;
                            // Levels ramp down linearly with distance from the first start: center
                            // is level plus half the range, and a point at the full totalLength
                            // gets level minus half the range. For level -6 and range 4, a point
                            // at the first start gets -4 and a point at totalLength gets -8.
                            double center = filterDesigns.Designs[designIndex].Level.Value + 0.5 * range;
                            channel.StartLevel = new s4si.DecibelValue(center - range * (sorted[0].Start - segment.Start).Length / totalLength);
                            channel.EndLevel = new s4si.DecibelValue(center - range * (sorted[0].Start - segment.End).Length / totalLength);
                            // Only full-range designs produce active channels.
                            channel.IsActive = filterDesigns.Designs[designIndex].Kind == InputKind.FullRange;
                            channels.Add(channel);
                        }
                    }
                }
            }
            return channels;
        }
        /// <summary>
        /// Joins segments that share endpoints into longer chains. Each pass takes the first
        /// remaining segment and grows it until nothing else touches it.
        /// </summary>
        private System.Collections.Generic.List<s4ge.EdgeSegment> MergeSegments(System.Collections.Generic.List<s4ge.EdgeSegment> segments) {
            System.Collections.Generic.List<s4ge.EdgeSegment> remaining = new System.Collections.Generic.List<s4ge.EdgeSegment>(segments);
            System.Collections.Generic.List<s4ge.EdgeSegment> merged = new System.Collections.Generic.List<s4ge.EdgeSegment>();
            while (remaining.Count > 0) {
                merged.Add(TakeMerged(remaining));
            }
            return merged;
        }
        private s4ge.EdgeSegment TakeMerged(System.Collections.Generic.List<s4ge.EdgeSegment> remaining) {
            s4ge.EdgeSegment segment = remaining[0];
            remaining.RemoveAt(0);
            // The empty body repeats MergeAny until a pass merges nothing, absorbing one neighbor
            // per pass.
            do {
            }
            while (MergeAny(segment, remaining));
            return segment;
        }
        private bool MergeAny(s4ge.EdgeSegment target, System.Collections.Generic.List<s4ge.EdgeSegment> others) {
            for (int i = 0; i < others.Count; i++) {
                // At most one segment is absorbed per call, and it is removed so it is never
                // merged twice.
                if (TryMerge(target, others[i])) {
                    others.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Extends target in place when one of its ends lies within 1e-12 of an end of other; the
        /// matched end moves to the other segment's far end. For target A→B and other A→C, the
        /// target becomes C→B.
        /// </summary>
        private bool TryMerge(s4ge.EdgeSegment target, s4ge.EdgeSegment other) {
            double tolerance = 1E-12;
            if (s4co.ColorVector.Separation(target.Start, other.Start) < tolerance) {
                target.Start = other.End;
                return true;
            }
            if (s4co.ColorVector.Separation(target.Start, other.End) < tolerance) {
                target.Start = other.Start;
                return true;
            }
            if (s4co.ColorVector.Separation(target.End, other.Start) < tolerance) {
                target.End = other.End;
                return true;
            }
            if (s4co.ColorVector.Separation(target.End, other.End) < tolerance) {
                target.End = other.Start;
                return true;
            }
            return false;
        }
        private System.Collections.Generic.List<s4ge.EdgeSegment> SortSegments(System.Collections.Generic.List<s4ge.EdgeSegment> segments) {
            // Segments are first oriented so bearings increase from start to end, then sorted by
            // start bearing around the first array's center.
            System.Collections.Generic.List<s4ge.EdgeSegment> list = OrientSegments(segments);
            System.Collections.Generic.IComparer<s4ge.EdgeSegment> comparer = new ChannelPointComparer(speakerArrays.Arrays[0].Center);
            list.Sort(comparer);
            return list;
        }
        private System.Collections.Generic.List<s4ge.EdgeSegment> OrientSegments(System.Collections.Generic.List<s4ge.EdgeSegment> segments) {
            System.Collections.Generic.List<s4ge.EdgeSegment> list = new System.Collections.Generic.List<s4ge.EdgeSegment>();
            foreach (s4ge.EdgeSegment segment in segments) {
                s4co.ColorVector center = speakerArrays.Arrays[0].Center;
                if (center.Bearing(segment.Start) < center.Bearing(segment.End)) {
                    // Both branches build new segment objects, so the merged segments are not
                    // altered here.
                    list.Add(new s4ge.EdgeSegment(segment));
                } else {
                    list.Add(new s4ge.EdgeSegment(segment.End, segment.Start));
                }
            }
            return list;
        }
        private s4co.PlanePoint ToPlanePoint(s4co.ColorVector point) {
            s4co.ColorVector center = speakerArrays.Arrays[0].Center;
            // This is the sign of the offset along the array direction: points ahead give +1,
            // points behind give -1, and exactly perpendicular points give 0.
            double sign = System.Math.Sign((point - center).Dot(speakerArrays.Arrays[0].Direction));
            s4co.ColorVector level = new s4co.ColorVector(center.X, center.Y, point.Z);
            // Lateral is the signed horizontal distance from the center's vertical line, and
            // vertical is the point's own Z. For example, center (0,0,2), direction (1,0,0) and
            // point (-3,4,1) give lateral -5 and vertical 1.
            return new s4co.PlanePoint(sign * s4co.ColorVector.Separation(level, point), point.Z);
        }
    }
}
