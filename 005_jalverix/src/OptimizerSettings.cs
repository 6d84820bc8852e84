/*
 * Holds the inputs for the native optimizer, filled by FilterSettingsSink and read by
 * OptimizationSink. Items copies the list both when it is set and when it is read.
 */
using System.Collections.Generic;
using BRASATRA.ObjectModel.Interfaces;

internal class OptimizerSettings : DataObjectBase
{
  private List<VenueItem> items;

  internal OptimizerSettings () : base (DataObjectType.Parameter)
  {
    base.Suspend ();
  }

  internal double Center { get; set; }

  internal double Angle { get; set; }

  internal ICollection<VenueItem> Items
  {
    get { return new List<VenueItem> (items); }
    set { items = new List<VenueItem> (value); }
  }

  internal Point2D Offset { get; set; }

  internal bool UseDontCare { get; set; }

  internal short DeviceType { get; set; }

  internal double Tolerance { get; set; }
}
