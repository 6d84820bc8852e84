/*
 * Builds the chart pieces for one band from its BandSettings. The builders share these steps:
 * build point shapes with the local helpers, place them using the scale's frequency and gain
 * positions, then wrap a ChartSeries and a band object in a channel group. CreateCircleOverlay
 * also adds two circular handles beside the center. Each builder works in screen space and sets
 * levels so that handles sit below bands. The placement is assigned last, after the other settings
 * are in place.
 */
using System;
using System.Collections.Generic;

namespace App.Grid
{
  internal static class SeriesBuilder
  {
    /// <summary>
    /// Handles get level 5 and bands get level 6.
    /// </summary>
    private const int HandleLevel = 5;
    private const int BandLevel = 6;

    private static List<CurvePoint> CreateCirclePoints(double radius, s4dtg.Anchor space)
    {
      // In screen space the radius is scaled by 600; for example, 0.008 becomes 4.8.
      radius = space == s4dtg.Anchor.Screen ? radius * 600.0 : radius;
      // Steps of 18 degrees over 0–342 give 20 points.
      int step = 18;
      List<CurvePoint> points = new List<CurvePoint>();
      for (int angle = 0; angle < 360; angle += step)
      {
        double x = Math.Cos(((IAngleConverter) new AngleConverter()).DegreesToRadians((double) angle));
        double y = Math.Sin(((IAngleConverter) new AngleConverter()).DegreesToRadians((double) angle));
        x *= radius;
        y *= radius;
        points.Add(new CurvePoint(x, y));
      }
      return points;
    }

    private static List<CurvePoint> CreateSquarePoints(double halfSize, s4dtg.Anchor space)
    {
      // In screen space the half-size is scaled by 500; for example, 0.01 gives corners at ±5.
      halfSize = space == s4dtg.Anchor.Screen ? halfSize * 500.0 : halfSize;
      double left = 0.0 - halfSize;
      double right = 0.0 + halfSize;
      // Top takes the larger Y, so the corner order matches what ChartSeries.InflateRectangle
      // expects.
      double top = right;
      double bottom = left;
      CurvePoint topLeft = new CurvePoint(left, top);
      CurvePoint topRight = new CurvePoint(right, top);
      CurvePoint bottomRight = new CurvePoint(right, bottom);
      CurvePoint bottomLeft = new CurvePoint(left, bottom);
      return new List<CurvePoint>()
      {
        topLeft,
        topRight,
        bottomRight,
        bottomLeft
      };
    }

    /// <summary>
    /// Creates a square center node and two circle handles. All three are on the same gain row: the
    /// circles sit to the left and right of the center at the frequency position. The six objects
    /// are returned in a ChannelStripSet.
    /// </summary>
    internal static IChannelGroup CreateCircleOverlay(BandSettings settings, LogAxisScale scale, ColorPalette palette, object tag)
    {
      s4dtg.Anchor space = s4dtg.Anchor.Screen;
      CurvePoints square = new CurvePoints((IList<CurvePoint>) SeriesBuilder.CreateSquarePoints(0.01, space));
      CurvePoints leftCircle = new CurvePoints((IList<CurvePoint>) SeriesBuilder.CreateCirclePoints(0.008, space));
      CurvePoints rightCircle = new CurvePoints((IList<CurvePoint>) SeriesBuilder.CreateCirclePoints(0.008, space));
      double center = scale.HzToPosition(settings.Frequency);
      // Horizontal distance of each side handle from the center, derived from the band's QFactor.
      double halfWidth = LogAxisScale.ToReciprocal(settings.QFactor);
      double gain = scale.DbToPosition(settings.Gain);
      s4ge.Anchor centerAnchor = new s4ge.Anchor(new CurvePoint(center, gain));
      s4ge.Anchor leftAnchor = new s4ge.Anchor(new CurvePoint(center - halfWidth, gain));
      s4ge.Anchor rightAnchor = new s4ge.Anchor(new CurvePoint(center + halfWidth, gain));
      Color color = palette.GetColor(settings.ThemeColor);
      List<StyledCurve> curves = new List<StyledCurve>()
      {
        new StyledCurve(square, color, color, 2.0, AnchorKind.Center, Arrangement.None),
        new StyledCurve(leftCircle, color, color, 2.0, AnchorKind.Center, Arrangement.None),
        new StyledCurve(rightCircle, color, color, 2.0, AnchorKind.Center, Arrangement.None)
      };
      // The same StyledCurve is the series outline and supplies the band's points.
      ChartSeries series = new ChartSeries(settings, scale, palette, curves[0]);
      series.Level = BandLevel;
      series.Anchor = space;
      series.StrokeSpace = space;
      series.FillSpace = space;
      ShelfBand band = new ShelfBand(centerAnchor, settings, scale, curves[0].Points, space, false, tag);
      band.Order = BandLevel;
      BandNode leftNode = new BandNode(settings, scale, palette, "Left", curves[1]);
      leftNode.Level = HandleLevel;
      leftNode.EndAnchor = space;
      leftNode.Anchor = space;
      leftNode.StartAnchor = space;
      CircleBand leftBand = new CircleBand(leftAnchor, settings, scale, curves[1].Points, space, "Left", tag);
      leftBand.Order = HandleLevel;
      BandNode rightNode = new BandNode(settings, scale, palette, "Right", curves[2]);
      rightNode.Level = HandleLevel;
      rightNode.EndAnchor = space;
      rightNode.Anchor = space;
      rightNode.StartAnchor = space;
      CircleBand rightBand = new CircleBand(rightAnchor, settings, scale, curves[2].Points, space, "Right", tag);
      rightBand.Order = HandleLevel;
      // Placements are assigned last; each assignment raises PlacementChanged.
      series.Placement = new BandContext(series.Placement.HostAdapter, centerAnchor);
      leftNode.Placement = new BandContext(leftNode.Placement.HostAdapter, leftAnchor);
      rightNode.Placement = new BandContext(rightNode.Placement.HostAdapter, rightAnchor);
      return new ChannelStripSet(series, band, leftNode, leftBand, rightNode, rightBand);
    }

    /// <summary>
    /// Same as the center part of CreateCircleOverlay but without side handles, returned as a
    /// SingleChannelSet.
    /// </summary>
    internal static IChannelGroup CreateSquareOverlay(BandSettings settings, LogAxisScale scale, ColorPalette palette, object tag)
    {
      s4dtg.Anchor space = s4dtg.Anchor.Screen;
      CurvePoints square = new CurvePoints((IList<CurvePoint>) SeriesBuilder.CreateSquarePoints(0.01, space));
      double center = scale.HzToPosition(settings.Frequency);
      double gain = scale.DbToPosition(settings.Gain);
      s4ge.Anchor centerAnchor = new s4ge.Anchor(new CurvePoint(center, gain));
      Color color = palette.GetColor(settings.ThemeColor);
      StyledCurve curve = new StyledCurve(square, color, color);
      ChartSeries series = new ChartSeries(settings, scale, palette, curve);
      series.Level = BandLevel;
      series.Anchor = space;
      series.StrokeSpace = space;
      series.FillSpace = space;
      ShelfBand band = new ShelfBand(centerAnchor, settings, scale, square, space, false, tag);
      band.Order = BandLevel;
      series.Placement = new BandContext(series.Placement.HostAdapter, centerAnchor);
      return new SingleChannelSet(series, band);
    }

    /// <summary>
    /// Like CreateSquareOverlay, but the band gets true as its flag and the result is a
    /// MonoChannelSet.
    /// </summary>
    internal static IChannelGroup CreateShadedOverlay(BandSettings settings, LogAxisScale scale, ColorPalette palette, object tag)
    {
      s4dtg.Anchor space = s4dtg.Anchor.Screen;
      CurvePoints square = new CurvePoints((IList<CurvePoint>) SeriesBuilder.CreateSquarePoints(0.01, space));
      double center = scale.HzToPosition(settings.Frequency);
      // The vertical position is fixed at the 0 dB position instead of following settings.Gain.
      double gain = scale.DbToPosition(0.0);
      s4ge.Anchor centerAnchor = new s4ge.Anchor(new CurvePoint(center, gain));
      Color color = palette.GetColor(settings.ThemeColor);
      StyledCurve curve = new StyledCurve(square, color, color);
      ChartSeries series = new ChartSeries(settings, scale, palette, curve);
      series.Level = BandLevel;
      series.Anchor = space;
      series.StrokeSpace = space;
      series.FillSpace = space;
      ShelfBand band = new ShelfBand(centerAnchor, settings, scale, square, space, true, tag);
      band.Order = BandLevel;
      series.Placement = new BandContext(series.Placement.HostAdapter, centerAnchor);
      return new MonoChannelSet(series, band);
    }
  }
}
