/*
 * Orders edges by how far their start point lies from a reference point, nearest first; equal
 * distances compare as equal.
 */
using System.Collections.Generic;

internal class PositionComparer : IComparer<Edge>
{
  private readonly FilterGains reference;

  internal PositionComparer (FilterGains reference)
  {
    this.reference = reference;
  }

  public int Compare (Edge first, Edge second)
  {
    if (first.Start.DistanceTo (reference) < second.Start.DistanceTo (reference))
      return -1;
    if (first.Start.DistanceTo (reference) == second.Start.DistanceTo (reference))
      return 0;
    return 1;
  }
}
