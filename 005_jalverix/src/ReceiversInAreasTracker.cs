/*
 * Keeps the current list of receiver areas from a filter set and tells listeners when that list is
 * read again. The list is read from the filter set's Filters in the constructor and on every
 * PropertyChanged named ReceiversInAreas. Each read queues AreasChanged on the GUI framework, even
 * when the new list equals the old one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using sssogi;

/// <summary>
/// Provides functionality to update the number of contributing receivers when
/// the information on the area of calculation changes.
/// </summary>
public class ReceiversInAreasTracker : IReceiversInAreasTracker
{
	private readonly IFilterSet dataObject;

	private readonly IGuiFramework guiFramework;

	private System.Collections.Generic.IList<ReceiverArea> receiversInAreas;

	private Action areasChanged;

	public ReceiversInAreasTracker(IFilterSet dataObject, IGuiFramework guiFrameWork)
	{
		ArgumentGuard.NotNull(dataObject, nameof(dataObject));
		ArgumentGuard.NotNull(guiFrameWork, nameof(guiFrameWork));
		
		this.dataObject = dataObject;
		this.guiFramework = guiFrameWork;
		
		this.dataObject.PropertyChanged += this.OnDataObjectPropertyChanged;
		
		this.UpdateReceiversInAreas();
	}

	public IList<ReceiverArea> ReceiversInAreas => this.receiversInAreas;

	public event Action AreasChanged
	{
		add
		{
			this.areasChanged = (Action)Delegate.Combine(this.areasChanged, value);
		}

		remove
		{
			this.areasChanged = (Action)Delegate.Remove(this.areasChanged, value);
		}
	}

	/// <summary>
	/// Method called each time the information on the areas of calculation is updated.
	/// </summary>
	/// <param name="sender">
	/// Source of the event.
	/// </param>
	/// <param name="e">
	/// An argument that contains event-specific property value transfer object describing changes in the underlying objects.
	/// </param>
	private void OnDataObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		// Other property names are ignored, so only a ReceiversInAreas change refreshes the list.
		if (e.PropertyName == "ReceiversInAreas")
		{
			this.UpdateReceiversInAreas();
		}
	}

	private void UpdateReceiversInAreas()
	{
		// Unlike the other state classes, this one makes no comparison before notifying.
		this.receiversInAreas = this.dataObject.Filters;
		this.guiFramework.BeginInvoke(this.RaiseAreasChanged);
	}

	private void RaiseAreasChanged()
	{
		EventHelper.Raise(this.areasChanged);
	}
}
