/*
 * Model of an internal filter: a direction, an optional zone definition and a map from integer
 * codes to segment items built from a zone group. Forward and Backward change only through their
 * internal setters, which raise Changed tagged with ISegmentIndex. Advance and Retreat return edit
 * objects bound to this model instead of setting values directly. Forward cannot become Ascending
 * while no definition is set, so a definition has to be assigned first.
 */
using s4ob;
using s3;
using System;
using System.Collections.Generic;		// List
using System.Linq;				// Linq.ToList
using System.Linq.Expressions;
using System.Text;				// StringBuilder
using System.Reflection;		// TypeInfo
using System.ComponentModel;	// PropertyChangedEventArgs
using System.Collections.ObjectModel;	// ObservableCollection
using Core;
using Geometry;

namespace s4sogll
{
	/// <summary> Implementation of internal filter type with its filter definition and source infos</summary>
	#region Type definition
	public class InternalFilterModel : CloneableModel, IChangeNotifier, ISegmentIndex
	{
		private IZoneDetail filterDefinition;
		private Direction filterType;
		private Dictionary<int, ISegmentItem> sourceInfo = new Dictionary<int, ISegmentItem>();
		internal InternalFilterModel()
			: base()
		{ }
		internal InternalFilterModel(IZoneGroup group, IZoneDetail definition)
			: base()
		{
			filterDefinition = definition;
			// One FilterBand per code, paired with the alias at the same index, so Aliases must be
			// at least as long as Codes; a repeated code makes Dictionary.Add throw.
			for (int i = 0; i < group.Codes.Length; ++i)
				sourceInfo.Add(group.Codes[i], new FilterBand(group.Codes[i], group.Aliases[i]));
		}
		public Direction Forward
		{
			get { return filterType; }
			internal set
			{
				if (filterType != value)
				{
					// Only Ascending needs a definition; any other direction may be set while
					// Backward is null.
					if (value == Direction.Ascending && filterDefinition == null)
						throw new Exception("Can't set InternalFilterType InternalFilterDefinition, because there are no internal FilterDefinitions available.");
					filterType = value;
					this.RaisePropertyChanged("InternalFilterType", typeof(ISegmentIndex));
				}
			}
		}

		public IZoneDetail Backward
		{
			get
			{
				return filterDefinition;
			}
			internal set
			{
				if (filterDefinition != value)
				{
					filterDefinition = value;
					this.RaisePropertyChanged("InternalFilterDefinition", typeof(ISegmentIndex));
				}
			}
		}
		/// <summary>
		/// Returns a dictionary of mappings of identifiers to channel infos.
		/// </summary>
		public Dictionary<int, ISegmentItem> ByIndex
		{
			// Returns the live dictionary, so changes made by callers affect this model without
			// raising any event.
			get { return sourceInfo; }
		}
		/// <summary>
		/// Creates an edit setting the InternalFilterType property value.
		/// </summary>
		public IBoxView Advance(Direction value)
		{
			return new PathAssignmentEdit(value, this);
		}
		/// <summary>
		/// Creates an edit setting the InternalFilterDefinition property value.
		/// </summary>
		public IBoxView Retreat(IZoneDetail value)
		{
			return new PathLinkEdit(value, this);
		}
		public event BoxesChangedHandler Changing;

		public event BoxesChangedHandler Changed3;

		public IEnumerable<IChangeNotifier> GetDependents()
		{
			var dependents = new List<IChangeNotifier>();
			return dependents;
		}

		public event PropertyChangedHandler Changed;

		public IEnumerable<Type> GetObservedTypes()
		{
			return new List<Type>() { typeof(ISegmentIndex) };
		}

		protected override void LockForCloneImpl()
		{ }

		protected override void UnlockAfterCloneImpl()
		{ }

		protected override object GetEmptyClone()
		{
			return new InternalFilterModel();
		}
		protected override void FillEmptyClone(object clone, IDictionary<CloneKey, object> clones)
		{
			InternalFilterModel target = clone as InternalFilterModel;
			target.filterDefinition = filterDefinition;
			target.filterType = filterType;
			// The clone gets its own dictionary, so adding or removing codes on one model does not
			// touch the other, though both hold the same item objects.
			target.sourceInfo = new Dictionary<int, ISegmentItem>();
			foreach (KeyValuePair<int, ISegmentItem> kvp in sourceInfo)
				target.sourceInfo.Add(kvp.Key, kvp.Value);
		}
		private void RaisePropertyChanged(string propertyName, System.Type type)
		{
			var handler = Changed;
			if (handler != null)
				handler.Invoke(type, this, new PropertyChangedEventArgs(propertyName));
		}

	}

	#endregion
}
