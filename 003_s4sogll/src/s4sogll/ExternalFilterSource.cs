/*
 * Wraps a single BoxGain as a cloneable model that reports changes through the Changed event,
 * tagged with ICoordinateSource for observers of that type. Within this class, setting Key is the
 * only place that raises the event, and a clone receives the same key value.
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
	/// <summary> Implementation of an external filter source holding a filter bank</summary>
	#region Type definition
	public class ExternalFilterSource : CloneableModel, IChangeNotifier, ICoordinateSource
	{
		private BoxGain key;
		internal ExternalFilterSource()
			: base()
		{
			// Starts with a new BoxGain so Key has a value before any assignment.
			key = new BoxGain();
		}
		public BoxGain Key
		{
			get
			{
				return key;
			}
			set
			{
				key = value;
				// Raised on every assignment, even when the same key is set again, since no
				// equality check is made.
				RaisePropertyChanged("ExternalFilterFilterBank", typeof(ICoordinateSource));
			}
		}
		public event BoxesChangedHandler Changing;

		public event BoxesChangedHandler Changed2;

		public IEnumerable<IChangeNotifier> GetDependents()
		{
			var dependents = new List<IChangeNotifier>();
			return dependents;
		}

		public event PropertyChangedHandler Changed;

		public IEnumerable<Type> GetObservedTypes()
		{
			return new List<Type>() { typeof(ICoordinateSource) };
		}

		protected override void LockForCloneImpl()
		{ }

		protected override void UnlockAfterCloneImpl()
		{ }

		protected override object GetEmptyClone()
		{
			return new ExternalFilterSource();
		}
		protected override void FillEmptyClone(object clone, IDictionary<CloneKey, object> clones)
		{
			(clone as ExternalFilterSource).key = key;
		}
		protected void RaisePropertyChanged(string propertyName, System.Type type)
		{
			// Copying the delegate first means an unsubscribe between the check and the call
			// cannot leave a null handler to invoke.
			var handler = Changed;
			if (handler != null)
				handler.Invoke(type, this, new PropertyChangedEventArgs(propertyName));
		}
	}
	#endregion
}
