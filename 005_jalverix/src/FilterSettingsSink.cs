/*
 * Derives the optimizer settings from the first channel group, the optimization settings and the
 * venue items whenever any of them changes. UpdateSink sets every field between ToBeUpdated and
 * Updated, so listeners see one complete update. Only the first group is consulted for position,
 * aim and device type.
 */
using System;
using System.Collections.Generic;
using BRASATRA.ObjectModel.Interfaces;

internal class FilterSettingsSink : SinkBase
{
  private readonly Dictionary<string, short> deviceTypes;
  private readonly FilterChannelGroups channelGroups;
  private readonly OptimizationSettings optimizationSettings;
  private readonly VenueItemCollection venueItems;
  private readonly OptimizerSettings settings;

  internal FilterSettingsSink (FilterChannelGroups channelGroups, OptimizationSettings optimizationSettings, VenueItemCollection venueItems, OptimizerSettings settings) : base (settings)
  {
    this.channelGroups = channelGroups;
    this.optimizationSettings = optimizationSettings;
    this.venueItems = venueItems;
    this.settings = settings;

    BindInputTo (this.channelGroups);
    BindInputTo (this.optimizationSettings);
    BindInputTo (this.venueItems);

    // Maps device-type names to the codes 1 to 7 that are handed to the native library.
    deviceTypes = new Dictionary<string, short> ();
    deviceTypes ["QFlex8"] = 1;
    deviceTypes ["QFlex16"] = 2;
    deviceTypes ["QFlex24"] = 3;
    deviceTypes ["QFlex32"] = 4;
    deviceTypes ["QFlex40"] = 5;
    deviceTypes ["QFlex48"] = 6;
    deviceTypes ["QFlex64"] = 7;

    SubscribeForAllInputsInputChanged ();
  }

  protected override void Terminate ()
  {
  }

  protected override void UpdateSink (IList<IDataObject> resolvedObjects)
  {
    settings.ToBeUpdated ();
    SetDeviceType ();
    SetCenter ();
    SetAngle ();
    SetItems ();
    SetOffset ();
    SetDontCare ();
    SetTolerance ();
    settings.Updated ();
  }

  private void SetCenter ()
  {
    // The center height is the Z coordinate of the group's average position.
    settings.Center = channelGroups.Groups [0].AveragePosition.Z;
  }

  private void SetAngle ()
  {
    FilterGains offset = channelGroups.Groups [0].AverageOffset;
    var horizontal = new FilterGains (offset.X, offset.Y, 0d);
    // This is the elevation of the average aim in degrees: the angle between the offset and its
    // horizontal projection, signed by its Z part. For example, offset (1, 0, 1) gives 45 and (1,
    // 0, -1) gives -45.
    settings.Angle = Math.Sign (offset.Z) * horizontal.AngleTo (offset) * 180d / Math.PI;
  }

  private void SetItems ()
  {
    settings.Items = venueItems.Bands;
  }

  private void SetOffset ()
  {
    // The plane offset is always the origin.
    settings.Offset = new Point2D (0d, 0d);
  }

  private void SetDontCare ()
  {
    settings.UseDontCare = optimizationSettings.UnspecifiedRegionsHandlingMode == DontCareMode.Active;
  }

  private void SetDeviceType ()
  {
    string groupName = channelGroups.Groups [0].Name;
    foreach (string typeName in deviceTypes.Keys)
    {
      // Matching is by substring of the group name, and the first table name found wins; a name
      // containing none of them throws.
      if (groupName.Contains (typeName))
      {
        settings.DeviceType = deviceTypes [typeName];
        return;
      }
    }
    throw new Exception ("Drarovo Optimizer: filter channel group type name does not contain correct QFlex type name.");
  }

  private void SetTolerance ()
  {
    settings.Tolerance = optimizationSettings.OptimizationAccuracy;
  }
}
