// The names copy S (src/s4sogll) uses for roles that exist in other parts, joined to them here once for the whole part.
// Points and the three euler angles of an orientation are 007_Core's Vector3 (indexer [0..2]).
global using Vector3 = Core.Vector3;
global using Point3 = Core.Vector3;
global using Duration = Core.Vector3;
// Rotations and placements (s4ge) are 004_Geometry's: a turn about an axis, a translation, both together.
global using TransformStep = Geometry.Rotation;
global using RotationMatrix = Geometry.Translation;
global using TransformChain = Geometry.PositionOrientation;
global using MatrixFactory = Geometry.EulerConversions;
// Frequency grids and complex spectra (s4si) are 001_SignalFilters'.
global using ComplexSpectrumBuilder = SignalFilters.ComplexSpectrum;
global using SampleGrid = SignalFilters.IFrequencyList;
global using LinearSampleGrid = SignalFilters.LinearFrequencySet;
