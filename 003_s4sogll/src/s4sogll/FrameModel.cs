/*
 * Holds one route entry as a cloneable model and reports changes through Changed, tagged with
 * IRouteSource. The Entry setter raises a definition change whenever a different entry is
 * assigned. It raises a second, limits change only when the whole-number box count bounds derived
 * from the entry differ. Route returns an edit object built from the value and this model rather
 * than assigning the entry itself.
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
using Core;

namespace s4sogll
{
	/// <summary> Implementation of a frame model holding a route entry</summary>
	#region Type definition
	public class FrameModel : CloneableModel, IChangeNotifier, IRouteSource
	{
		private IRouteEntry entry;
		internal FrameModel()
			: base()
		{ }
		internal FrameModel(SourceProfile profile)
			: base()
		{
			// The SourceProfile is stored directly as the entry; the parameterless constructor
			// leaves it unset for cloning.
			entry = profile;
		}
		public IBoxView Route(IRouteEntry value)
		{
			return new ReceiverAssignmentEdit(value, this);
		}
		public IRouteEntry Entry
		{
			get { return entry; }
			internal set
			{
				if (entry != value)
				{
					// The minimum defaults to 1 when Upper is not valid; the maximum starts from
					// Lower.Offset and is replaced by Lower.Scale when Lower is valid. The casts
					// truncate, so a scale of 2.7 counts as 2.
					var oldVal_minLimits = 1;
					if (entry.Upper.IsValid)
						oldVal_minLimits = (int)entry.Upper.Scale;
					var oldVal_maxLimits = (int)entry.Lower.Offset;
					if (entry.Lower.IsValid)
						oldVal_maxLimits = (int)entry.Lower.Scale;

					entry = value;
					this.RaisePropertyChanged("FrameTypeDefinition", typeof(IRouteSource));

					var newVal_minLimits = 1;
					if (entry.Upper.IsValid)
						newVal_minLimits = (int)entry.Upper.Scale;
					var newVal_maxLimits = (int)entry.Lower.Offset;
					if (entry.Lower.IsValid)
						newVal_maxLimits = (int)entry.Lower.Scale;
					// Compared after truncation: an Upper scale changing from 2.7 to 2.2 gives 2
					// both times, so no limits event is raised.
					if (newVal_minLimits != oldVal_minLimits || newVal_maxLimits != oldVal_maxLimits)
						this.RaisePropertyChanged("MinMaxBoxCountLimits", typeof(IRouteSource));
				}
			}
		}
		public event BoxesChangedHandler Changing;

		public event BoxesChangedHandler Changed4;

		public IEnumerable<IChangeNotifier> GetDependents()
		{
			var dependents = new List<IChangeNotifier>();
			return dependents;
		}

		public event PropertyChangedHandler Changed;

		public IEnumerable<Type> GetObservedTypes()
		{
			return new List<Type>() { typeof(IRouteSource) };
		}

		protected override void LockForCloneImpl()
		{ }

		protected override void UnlockAfterCloneImpl()
		{ }

		protected override object GetEmptyClone()
		{
			return new FrameModel();
		}
		protected override void FillEmptyClone(object clone, IDictionary<CloneKey, object> clones)
		{
			(clone as FrameModel).entry = entry;
		}
		protected void RaisePropertyChanged(string propertyName, System.Type type)
		{
			var handler = Changed;
			if (handler != null)
				handler.Invoke(type, this, new PropertyChangedEventArgs(propertyName));
		}
	}
	#endregion
}
