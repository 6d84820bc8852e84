/*
 * Pairs a level with one group's channel responses; the list passed in is kept as is.
 */
using System.Collections.Generic;

public class ChannelGroupResult
{
  private readonly double level;
  private readonly List<AreaGeometry> responses;

  internal ChannelGroupResult (double level, List<AreaGeometry> responses)
  {
    this.level = level;
    this.responses = responses;
  }

  internal double Level => level;

  internal List<AreaGeometry> Responses => responses;
}
