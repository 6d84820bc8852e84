// The names the global dialect uses for types that exist in 001_SignalFilters, 004_Geometry and
// 007_Core, joined to them here once for the whole part.
global using FilterGains = Core.Vector3;
global using Point2D = Core.Vector2;
global using Identity = Core.UniqueId;
global using Edge = Geometry.LineSegment;
global using Triangle = Geometry.Triangle2;
global using Transformation = Geometry.Plane;
global using ListenerState = SignalFilters.IFrequencyList;
global using FrequencyList = SignalFilters.FrequencySet;
global using NativeAreaGeometry = SignalFilters.ComplexSpectrum;
global using ChannelSource = SignalFilters.ComplexSpectrum;
global using Bound = SignalFilters.Db;
global using LogFrequencySet = SignalFilters.LogFrequencySet;
global using LevelLogFreqTransferFunction = SignalFilters.LevelLogFreqTransferFunction;
global using RectangularKernel = SignalFilters.RectangularKernel;
global using IDataGrid = SignalFilters.IDataGrid;
global using PhaseSmoother = SignalFilters.PhaseSmoother;
global using Amplitude = SignalFilters.Amplitude;
global using AmplitudeSpectrum = SignalFilters.AmplitudeSpectrum;
global using IGuiFramework = sssogi.IGuiFramework;
global using BRASATRA.Simulation.SoundSystemOptimization;
