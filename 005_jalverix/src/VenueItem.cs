/// <summary>
/// A listening segment in the vertical aiming plane, with end heights and an active flag.
/// </summary>
internal class VenueItem
{
  internal Point2D Start { get; set; }

  internal Point2D End { get; set; }

  internal Bound StartHeight { get; set; }

  internal Bound EndHeight { get; set; }

  internal bool IsActive { get; set; }
}
