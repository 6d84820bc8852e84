/*
 * Forwards the progress of one data object. Progress is read live from the object, and any
 * PropertyChanged on it, whatever property changed, queues ProgressChanged on the GUI framework.
 * No value is cached, so there is nothing to compare and no lock is needed.
 */
using System;
using System.ComponentModel;
using sssogi;

/// <summary>
/// Provides information on the optimization progress.
/// </summary>
public class ProgressState : IProgressState
{
	private readonly IDataObject dataObject;

	private readonly IGuiFramework guiFramework;

	private Action progressChanged;

	public ProgressState(IDataObject dataObject, IGuiFramework guiFramework)
	{
		this.guiFramework = guiFramework;

		ArgumentGuard.NotNull(dataObject, nameof(dataObject));
		ArgumentGuard.NotNull(guiFramework, nameof(guiFramework));

		this.dataObject = dataObject;
		
		this.dataObject.PropertyChanged += this.OnDataObjectPropertyChanged;
	}

	public double Progress => this.dataObject.Progress;

	public event Action ProgressChanged
	{
		add
		{
			this.progressChanged = (Action)Delegate.Combine(this.progressChanged, value);
		}

		remove
		{
			this.progressChanged = (Action)Delegate.Remove(this.progressChanged, value);
		}
	}

	/// <summary>
	/// Method called each time a property of the data object changes.
	/// </summary>
	/// <param name="sender">
	/// Source of the event.
	/// </param>
	/// <param name="e">
	/// An argument that contains event-specific property value transfer object describing changes in the underlying objects.
	/// </param>
	private void OnDataObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		// There is no filter on the property name, so listeners may receive ProgressChanged even
		// when the progress value is unchanged.
		this.guiFramework.BeginInvoke(this.RaiseProgressChanged);
	}

	/// <summary>
	/// Is called if any property changes.
	/// </summary>
	private void RaiseProgressChanged()
	{
		EventHelper.Raise(this.progressChanged);
	}
}
