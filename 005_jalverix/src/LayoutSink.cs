/*
 * Turns receiver areas into listening segments in the vertical plane the first channel group aims
 * along. Each area's triangles are cut by that plane, and the resulting edges are joined into
 * chains, oriented and sorted by distance from the group. The chains are then mapped to plane
 * coordinates with interpolated heights. The segments and per-area segment counts are written to
 * the venue items whenever the groups, areas, inputs or settings change.
 */
using System;
using System.Collections.Generic;
using BRASATRA.ObjectModel.Interfaces;

internal class LayoutSink : SinkBase
{
  private readonly FilterChannelGroups channelGroups;
  private readonly ReceiverAreas receiverAreas;
  private readonly IOptimizerInputs inputs;
  private readonly OptimizationSettings settings;
  private readonly VenueItemCollection venueItems;

  internal LayoutSink (FilterChannelGroups channelGroups, ReceiverAreas receiverAreas, IOptimizerInputs inputs, OptimizationSettings settings, VenueItemCollection venueItems) : base (venueItems)
  {
    this.channelGroups = channelGroups;
    this.receiverAreas = receiverAreas;
    this.inputs = inputs;
    this.settings = settings;
    this.venueItems = venueItems;

    BindInputTo (this.channelGroups);
    BindInputTo (this.receiverAreas);
    BindInputTo (this.inputs);
    BindInputTo (this.settings);

    SubscribeForAllInputsInputChanged ();
  }

  protected override void Terminate ()
  {
  }

  protected override void UpdateSink (IList<IDataObject> resolvedObjects)
  {
    venueItems.ToBeUpdated ();
    CreateItems ();
    venueItems.Updated ();
  }

  private void CreateItems ()
  {
    var items = new List<VenueItem> ();
    var itemCounts = new List<int> ();
    FilterGains offset = channelGroups.Groups [0].AverageOffset;
    var transformation = new Transformation (channelGroups.Groups [0].AveragePosition, offset, new FilterGains (0d, 0d, 1d));
    for (int area = 0; area < receiverAreas.Areas.Count; area++)
    {
      // Areas excluded by the don't-care mode still add a count of 0, so the counts stay aligned
      // with area indices. receiverAreas and inputs.Areas are indexed in parallel.
      if (settings.UnspecifiedRegionsHandlingMode == DontCareMode.Active && inputs.TargetInfos [area].AreaType == AreaKind.Avoid
        || settings.UnspecifiedRegionsHandlingMode == DontCareMode.Inactive && inputs.TargetInfos [area].AreaType == AreaKind.DontCare)
      {
        itemCounts.Add (0);
      }
      else
      {
        var edges = new List<Edge> ();
        foreach (Triangle triangle in receiverAreas.Areas [area].Triangles)
        {
          Edge edge = triangle.IntersectPlane (transformation);
          if (!(edge is null))
            edges.Add (edge);
        }
        List<VenueItem> areaItems = CreateItems (edges, area);
        itemCounts.Add (areaItems.Count);
        items.AddRange (areaItems);
      }
    }
    // Indices is set before Bands because assigning Bands raises Completed, and listeners then see
    // matching counts.
    venueItems.Indices = itemCounts;
    venueItems.Bands = items;
  }

  private List<VenueItem> CreateItems (List<Edge> edges, int areaIndex)
  {
    var items = new List<VenueItem> ();
    if (edges.Count > 0)
    {
      List<Edge> joined = JoinEdges (edges);
      List<Edge> sorted = SortEdges (joined);
      // Heights are spread over the straight distance from the first sorted start to the last
      // sorted end.
      double totalLength = FilterGains.DistanceBetween (sorted [0].Start, sorted [sorted.Count - 1].End);
      foreach (Edge edge in sorted)
      {
        var item = new VenueItem ();
        item.Start = ToPlane (edge.Start);
        item.End = ToPlane (edge.End);
        // Segments with either end behind the group, at negative X, are dropped.
        if (item.Start.X >= 0d && item.End.X >= 0d)
        {
          double height = inputs.TargetInfos [areaIndex].Height.Value;
          double center = inputs.TargetInfos [areaIndex].Elevation.Value + 0.5 * height;
          // Heights fall linearly from the area's mid height. With elevation 0 and height 2 the
          // center is 1, and a point halfway along the total length gets 1 - 2 * 0.5 = 0.
          item.StartHeight = new Bound (center - height * (sorted [0].Start - edge.Start).Magnitude / totalLength);
          item.EndHeight = new Bound (center - height * (sorted [0].Start - edge.End).Magnitude / totalLength);
          // Only audience areas produce active segments; all other kept segments are flagged
          // inactive.
          item.IsActive = inputs.TargetInfos [areaIndex].AreaType == AreaKind.Audience;
          items.Add (item);
        }
      }
    }
    return items;
  }

  private List<Edge> JoinEdges (List<Edge> edges)
  {
    var remaining = new List<Edge> (edges);
    var joined = new List<Edge> ();
    // Chaining is greedy: each pass removes one edge and keeps extending it until nothing
    // connects, so every input edge ends up in exactly one chain.
    while (remaining.Count > 0)
      joined.Add (TakeChain (remaining));
    return joined;
  }

  private Edge TakeChain (List<Edge> remaining)
  {
    Edge chain = remaining [0];
    remaining.RemoveAt (0);
    while (TryAppend (chain, remaining))
    {
    }
    return chain;
  }

  private bool TryAppend (Edge chain, List<Edge> remaining)
  {
    for (int i = 0; i < remaining.Count; i++)
    {
      if (TryConnect (chain, remaining [i]))
      {
        remaining.RemoveAt (i);
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// A chain is kept only as its two free endpoints, which are changed in place. Joining 0-1 with
  /// 1-2 turns the chain into 0-2 and drops the shared point. Endpoints must coincide within 1e-12.
  /// </summary>
  private bool TryConnect (Edge chain, Edge other)
  {
    double tolerance = 1e-12;
    if (FilterGains.DistanceBetween (chain.Start, other.Start) < tolerance)
    {
      chain.Start = other.End;
      return true;
    }
    if (FilterGains.DistanceBetween (chain.Start, other.End) < tolerance)
    {
      chain.Start = other.Start;
      return true;
    }
    if (FilterGains.DistanceBetween (chain.End, other.Start) < tolerance)
    {
      chain.End = other.End;
      return true;
    }
    if (FilterGains.DistanceBetween (chain.End, other.End) < tolerance)
    {
      chain.End = other.Start;
      return true;
    }
    return false;
  }

  private List<Edge> SortEdges (List<Edge> edges)
  {
    List<Edge> oriented = OrientEdges (edges);
    IComparer<Edge> comparer = new PositionComparer (channelGroups.Groups [0].AveragePosition);
    oriented.Sort (comparer);
    return oriented;
  }

  private List<Edge> OrientEdges (List<Edge> edges)
  {
    var oriented = new List<Edge> ();
    foreach (Edge edge in edges)
    {
      FilterGains reference = channelGroups.Groups [0].AveragePosition;
      // Each edge is flipped if needed so that its start is the end nearer the group's position.
      if (reference.DistanceTo (edge.Start) < reference.DistanceTo (edge.End))
        oriented.Add (new Edge (edge));
      else
        oriented.Add (new Edge (edge.End, edge.Start));
    }
    return oriented;
  }

  private Point2D ToPlane (FilterGains point)
  {
    FilterGains reference = channelGroups.Groups [0].AveragePosition;
    // The sign of the dot product with the offset makes points in front positive and points behind
    // negative. X is the horizontal distance from the vertical through the group and Y is the
    // height, so a point 3 units ahead at height 2 maps to (3, 2).
    double side = Math.Sign ((point - reference).Dot (channelGroups.Groups [0].AverageOffset));
    var projected = new FilterGains (reference.X, reference.Y, point.Z);
    return new Point2D (side * FilterGains.DistanceBetween (projected, point), point.Z);
  }
}
