using System;
using eaba;

namespace s4sogll
{
	public class GllLoader : IFactory
	{
		public ClusterLoader CreateQuery(ProjectModel systemDefinition)
		{
			return Create(systemDefinition, ProjectModel.GllKind.Transducer, definition => new ClusterLoader(definition));
		}

		public LinearArraySystem CreateFilter(ProjectModel systemDefinition)
		{
			return Create(systemDefinition, ProjectModel.GllKind.Linearray, definition => new LinearArraySystem(definition));
		}

		public LoudspeakerSystem CreateSorter(ProjectModel systemDefinition)
		{
			return Create(systemDefinition, ProjectModel.GllKind.Loudspeaker, definition => new LoudspeakerSystem(definition));
		}

		/// <summary>
		/// Checks common argument restrictions.
		/// </summary>
		/// <param name="systemDefinition">The provided GLL-system definition to load as a specific GLL-system type.</param>
		/// <param name="requestedType">The GLL-system type to check against.</param>
		/// <param name="selector">A function for initialisation of the requested GLL-system type from the GLL-system definition.</param>
		private T Create<T>(ProjectModel systemDefinition, ProjectModel.GllKind requestedType, Func<ProjectModel, T> selector)
		{
			if (systemDefinition == null)
			{
				throw new ArgumentNullException(nameof(systemDefinition));
			}
			if (systemDefinition.Kind != requestedType)
			{
				throw new ArgumentException($"The definition type of the given system definition ({systemDefinition.Kind}) does not match the requested type ({requestedType}).");
			}

			return selector(systemDefinition);
		}
	}

	/// <summary>
	/// Internal use only.
	/// Encapsulates events and handles the logic.
	/// </summary>
	internal class SourceSelectionEdit : s4ob.IBoxView
	{
		private readonly s3.BoxGain positionDelays;
		private readonly FilterBand target;

		public SourceSelectionEdit(s3.BoxGain positionDelays, FilterBand assignedGLL)
		{
			this.positionDelays = positionDelays;
			target = assignedGLL;
		}

		public string Name => throw new NotSupportedException();
		public bool CanExecute => true;
		public bool CanMerge => false;

		public void Execute()
		{
			target.Key = positionDelays;
		}

		public void Undo()
		{
			throw new NotSupportedException();
		}

		public s4ob.IBoxView MergeWith(s4ob.IBoxView other)
		{
			throw new NotSupportedException();
		}
	}
}
