using System.IO;
using eaba;

namespace s4sogll
{
	/// <summary>
	/// Extension class for <see cref="FileInfo"/> to allow direct retrieving of sound source file types.
	/// </summary>
	public static class GllFileExtensions
	{
		/// <summary>
		/// Tries to load the given file as a GLL-system, i.e. importAll into a system model.<para/>
		/// Only throws, if the file given could not be parsed into a GLL-system.
		/// </summary>
		/// <remarks>
		/// Use the given GLL-system's system-type to try a cast to <see cref="ClusterLoader"/>, <see cref="LinearArraySystem"/> or <see cref="LoudspeakerSystem"/>.
		/// </remarks>
		public static ProjectModel LoadGll(this FileInfo self)
		{

			if (!eaba.GllLoader.vbvq(self.FullName, out var systemDefinition))
				throw new FileLoadException($"Could not load a GLL from {self.FullName}");

			return systemDefinition;

		}

		/// <summary>
		/// Tries to cast the given GLL-file into a system with system type Transducer.
		/// </summary>
		public static ClusterLoader LoadSourceSystem(this FileInfo self)
		{
			return new ClusterLoader(self.LoadGll());
		}

		/// <summary>
		/// Tries to cast the given GLL-file into a system with system type Linearray.
		/// </summary>
		public static LinearArraySystem LoadLinearArray(this FileInfo self)
		{
			return new LinearArraySystem(self.LoadGll());
		}

		/// <summary>
		/// Tries to cast the given GLL-file into a system with system type Loudspeaker.
		/// </summary>
		public static LoudspeakerSystem LoadLoudspeaker(this FileInfo self)
		{
			return new LoudspeakerSystem(self.LoadGll());
		}
	}
}
