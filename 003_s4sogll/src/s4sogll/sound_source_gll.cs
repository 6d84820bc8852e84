using System;
using System.Collections.Generic;
using eaba;

namespace s4sogll
{
	/// <summary>
	/// A user-facing encapsulation of a GLL-system of type Linearray (-&gt; <see cref="ProjectModel.Kind"/> == <see cref="ProjectModel.GllKind.Linearray"/>).
	/// </summary>
	/// <remarks>Can be created by <see cref="GllLoader.CreateFilter" />.</remarks>
	public class LinearArraySystem
	{
		private readonly Dictionary<string, IDataSet> transducers;
		private readonly List<ValueScale> referenceStations;
		private readonly Dictionary<string, SourceProfile> data;
		private readonly ProjectModel definition;

		internal LinearArraySystem(ProjectModel systemDefinition)
		{
			if (systemDefinition == null)
			{
				throw new ArgumentNullException();
			}
			if (systemDefinition.Kind != ProjectModel.GllKind.Linearray)
			{
				throw new ArgumentException("gll-file is not of gll-type Linearray!");
			}
			definition = systemDefinition;

			// Transducers
			transducers = new Dictionary<string, IDataSet>();
			for (var i = 0; i < definition.BoxTypes.xaqz; i++)
			{
				transducers.Add(definition.BoxTypes[i].Name, new InputModel(definition, definition.BoxTypes[i]));
			}

			// Reference station
			referenceStations = new List<ValueScale>();
			for (var i = 0; i < definition.Scales.xaqz; i++)
			{
				referenceStations.Add(new ValueScale(definition.Scales[i]));
			}

			// Data
			data = new Dictionary<string, SourceProfile>();
			for (var i = 0; i < definition.Frames.xaqz; i++)
			{
				data.Add(definition.Frames[i].Name, new SourceProfile(definition.Frames[i], definition));
			}
		}

		/// <summary>
		/// Gets the encapsulated GLL-system definition in its XML object model representation.
		/// </summary>
		public ProjectModel Definition => definition;

		/// <summary>
		/// Gets all transducers.<para/>
		/// Returns a copied collection that no longer mirrors the encapsulated data.<para/>
		/// This collection is not automatically updated.
		/// </summary>
		public IDictionary<string, IDataSet> Transducers => new Dictionary<string, IDataSet>(transducers);

		/// <summary>
		/// Gets all reference stations.<para/>
		/// Returns a copied collection that no longer mirrors the encapsulated data.<para/>
		/// This collection is not automatically updated.
		/// </summary>
		public IEnumerable<ValueScale> ReferenceStations => new List<ValueScale>(referenceStations);

		/// <summary>
		/// Gets all data.<para/>
		/// Returns a copied collection that no longer mirrors the encapsulated data.<para/>
		/// This collection is not automatically updated.
		/// </summary>
		public IDictionary<string, SourceProfile> Data => new Dictionary<string, SourceProfile>(data);

		public SystemWrapper CreateBuilder()
		{
			return new SystemWrapper(this);
		}
	}

	/// <summary>
	/// A user-facing encapsulation of a GLL-system of type Loudspeaker (-&gt; <see cref="ProjectModel.Kind"/> == <see cref="ProjectModel.GllKind.Loudspeaker"/>).
	/// </summary>
	/// <remarks>Can be created by <see cref="GllLoader.CreateSorter" />.</remarks>
	public class LoudspeakerSystem
	{
		private readonly ProjectModel definition;
		private readonly Dictionary<string, IDataSet> transducers;

		internal LoudspeakerSystem(ProjectModel systemDefinition)
		{
			if (systemDefinition == null)
			{
				throw new ArgumentNullException();
			}
			if (systemDefinition.Kind != ProjectModel.GllKind.Loudspeaker)
			{
				throw new ArgumentException("gll-file is not of gll-type Loudspeaker!");
			}
			definition = systemDefinition;

			// Transducers
			transducers = new Dictionary<string, IDataSet>();
			for (var i = 0; i < definition.BoxTypes.xaqz; i++)
			{
				transducers.Add(definition.BoxTypes[i].Name, new InputModel(definition, definition.BoxTypes[i]));
			}
		}

		/// <summary>
		/// Gets the encapsulated GLL-system definition in its XML object model representation.
		/// </summary>
		public ProjectModel Definition => definition;

		/// <summary>
		/// Gets all transducers.<para/>
		/// Returns a copied collection that no longer mirrors the encapsulated data.<para/>
		/// This collection is not automatically updated.
		/// </summary>
		public Dictionary<string, IDataSet> Transducers => new Dictionary<string, IDataSet>(transducers);

		public ObjectRenderer CreateSetup()
		{
			return new ObjectRenderer(this);
		}

		public LoudspeakerArrayRenderer CreateAlignment()
		{
			return new LoudspeakerArrayRenderer(this);
		}
	}

	/// <summary>
	/// Internal use only.
	/// </summary>
	internal class ActionMap : Dictionary<string, Action>
	{
		private readonly Action doNothing;

		/// <param name="doNothingAction">an empty action. provided once to minimize memory strain. if null (use constructor without arguments), a predefined empty action is used.</param>
		public ActionMap(Action doNothingAction = null)
		{
			doNothing = doNothingAction ?? new Action(s4ut.NoOpActions.DoNothing);
		}

		public Action GetAction(string param)
		{
			return ContainsKey(param) ? this[param] : doNothing;
		}
	}
}
