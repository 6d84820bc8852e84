/*
 * Builds the fixed parts of the equalizer chart: choice lists of gain ranges and steps, the dB and
 * Hz captions, horizontal gain grid lines, vertical frequency grid lines and four border lines.
 * The grid methods return FilterSlot lists in which each slot pairs a value with a line and a
 * label. Positions lie in a unit square where 0 to 1 spans each axis, and LogAxisScale maps dB or
 * Hz into that range. Both grid builders end with ClearEdgeLines, and the frequency grid also with
 * ClearEdgeLabels, so the outermost slots lose their lines and, for frequency, their captions.
 */
using System;
using System.Collections.Generic;

namespace App.Grid
{
    internal static class EqualizerChartBuilder
    {
        /// <summary>
        /// Refills the list with symmetric ranges from ±48 down to ±6 dB, widest first; any earlier
        /// entries are dropped.
        /// </summary>
        internal static void FillGainRanges(List<DualGainBase> ranges)
        {
            ranges.Clear();
            ranges.Add(new DualGainSetting(-48, 48));
            ranges.Add(new DualGainSetting(-36, 36));
            ranges.Add(new DualGainSetting(-24, 24));
            ranges.Add(new DualGainSetting(-12, 12));
            ranges.Add(new DualGainSetting(-6, 6));
        }

        /// <summary>
        /// Overload chosen by element type: refills a step list with 3 dB and 6 dB spacings.
        /// </summary>
        internal static void FillGainRanges(List<GainBase> steps)
        {
            steps.Clear();
            steps.Add(new GainSetting(3));
            steps.Add(new GainSetting(6));
        }

        /// <summary>
        /// The dB caption uses the palette's axis text color and is right-aligned to its point.
        /// </summary>
        internal static ChannelType CreateGainAxis(ColorPalette palette)
        {
            ChannelType label = new s4dtd.TextLabel("dB",
                new CurvePoint(0, 16), palette.GetColor("VirtualEQ_ChartAxisTextColor"),
                8, TextAlignment.MiddleRight, true,
                TextStyle.Regular, false, false, 1);
            return label;
        }

        internal static ChannelType CreateFrequencyAxis(ColorPalette palette)
        {
            ChannelType label = new s4dtd.TextLabel("Hz", new CurvePoint(5, 0),
                palette.GetColor("VirtualEQ_ChartAxisTextColor"),
                8, TextAlignment.BottomLeft, true,
                TextStyle.Regular, false, false, 15);
            return label;
        }

        /// <summary>
        /// Makes one horizontal line and one left-edge label per level, with the range's GainDb as
        /// the lower bound and BoostDb as the upper. Example: for a range of -12 to 12 and a step
        /// of 6, the levels are -12, -6, 0, 6 and 12. That gives five slots, and the first and last
        /// then lose their lines. The step must be positive for the loop to end.
        /// </summary>
        internal static IList<FilterSlot> CreateGainGridLines(LogAxisScale scale, ColorPalette palette, int lineWidth,
            AnchorKind anchorKind, Arrangement arrangement, DualGainBase range, GainBase step)
        {
            IList<FilterSlot> slots = new List<FilterSlot>();
            List<int> levels = new List<int>();

            double maximum = range.BoostDb;
            double minimum = range.GainDb;
            double increment = step.LevelDb;

            // Levels are collected first and rounded to whole dB by Convert.ToInt32, which rounds
            // halves to the nearest even number. The upper bound is included only when the steps
            // land on it exactly.
            for (double level = minimum; level <= maximum; level += increment)
            {
                int roundedLevel = Convert.ToInt32(level);
                levels.Add(roundedLevel);
            }

            Color gridColor = palette.GetColor("VirtualEQ_ChartGridColor");
            Color textColor = palette.GetColor("VirtualEQ_ChartAxisTextColor");
            int fontSize = 8;
            TextAlignment alignment = TextAlignment.MiddleRight;
            int priority = 0;

            foreach (int level in levels)
            {
                // Each line runs across the full width, from x 1 to x 0, at the level's vertical
                // position; its label sits at the left edge.
                double position = scale.DbToPosition(level);
                List<CurvePoint> linePoints = new List<CurvePoint> {
                    new CurvePoint(1, position),
                    new CurvePoint(0, position),
                };
                CurvePoint labelPosition = new CurvePoint(0, position);
                s4dtd.InterpolatedCurve line = new s4dtd.InterpolatedCurve(
                    linePoints, gridColor, lineWidth,
                    anchorKind, arrangement);
                s4dtd.TextLabel label = new s4dtd.TextLabel(level.ToString(),
                    labelPosition, textColor,
                    fontSize, alignment, true,
                    TextStyle.Regular, false, false, priority);
                // Inner lines are stored Bypassed; only the two edge slots are switched to Active
                // afterwards.
                slots.Add(new FilterSlot(level, line, label,
                    ProcessingMode.Bypassed));
            }

            ClearEdgeLines(slots);
            return slots;
        }

        /// <summary>
        /// Builds one vertical line and one bottom label for each of 29 fixed frequencies from 22
        /// Hz to 22400 Hz, plus five extra 20000 captions. It then raises label priority on a
        /// chosen subset and clears the outer lines and captions. The result holds 34 slots in list
        /// order, with the extra captions placed just before the regular 20000 slot.
        /// </summary>
        internal static IList<FilterSlot> CreateFrequencyGridLines(LogAxisScale scale, ColorPalette palette, int lineWidth,
            AnchorKind anchorKind, Arrangement arrangement)
        {
            IList<FilterSlot> slots = new List<FilterSlot>();
            Color gridColor = palette.GetColor("VirtualEQ_ChartGridColor");
            Color textColor = palette.GetColor("VirtualEQ_ChartAxisTextColor");
            TextAlignment alignment = TextAlignment.BottomCenter;
            int fontSize = 8;
            bool firstFlag = false;
            bool secondFlag = false;
            bool visible = true;
            int priority = 0;

            IList<int> frequencies = new List<int> {
                22, 30, 40, 50, 60,
                70, 80, 90, 100, 200,
                300, 400, 500, 600, 700,
                800, 900, 1000, 2000, 3000,
                4000, 5000, 6000, 7000, 8000, 9000,
                10000, 20000, 22400 };

            foreach (int frequency in frequencies)
            {
                double position = scale.HzToPosition(frequency);

                List<CurvePoint> linePoints = new List<CurvePoint> {
                    new CurvePoint(position, 1),
                    new CurvePoint(position, 0),
                };
                CurvePoint labelPosition = new CurvePoint(position, 0);
                s4dtd.InterpolatedCurve line = new s4dtd.InterpolatedCurve(
                    linePoints, gridColor, lineWidth,
                    anchorKind, arrangement);
                s4dtd.TextLabel label = new s4dtd.TextLabel(frequency.ToString(),
                    labelPosition, textColor,
                    fontSize, alignment, visible,
                    TextStyle.Regular, firstFlag, secondFlag, priority);

                // For 20 kHz, five additional labels reading 20000 are placed at 19500, 19000,
                // 18500, 18000 and 17750 Hz, with priorities 9 down to 5. They are stored under
                // channel -1, with no line and in Active mode. The regular 20000 label is added
                // after them and later gets priority 10.
                if (frequency == 20000)
                {
                    double fallbackPosition1 = scale.HzToPosition(19500);
                    double fallbackPosition2 = scale.HzToPosition(19000);
                    double fallbackPosition3 = scale.HzToPosition(18500);
                    double fallbackPosition4 = scale.HzToPosition(18000);
                    double fallbackPosition5 = scale.HzToPosition(17750);

                    CurvePoint fallbackPoint1 = new CurvePoint(fallbackPosition1, 0);
                    CurvePoint fallbackPoint2 = new CurvePoint(fallbackPosition2, 0);
                    CurvePoint fallbackPoint3 = new CurvePoint(fallbackPosition3, 0);
                    CurvePoint fallbackPoint4 = new CurvePoint(fallbackPosition4, 0);
                    CurvePoint fallbackPoint5 = new CurvePoint(fallbackPosition5, 0);

                    s4dtd.TextLabel fallbackLabel1 = new s4dtd.TextLabel("20000",
                        fallbackPoint1, textColor,
                        fontSize, alignment, visible,
                        TextStyle.Regular, firstFlag, secondFlag, 9);
                    s4dtd.TextLabel fallbackLabel2 = new s4dtd.TextLabel("20000",
                        fallbackPoint2, textColor,
                        fontSize, alignment, visible,
                        TextStyle.Regular, firstFlag, secondFlag, 8);
                    s4dtd.TextLabel fallbackLabel3 = new s4dtd.TextLabel("20000",
                        fallbackPoint3, textColor,
                        fontSize, alignment, visible,
                        TextStyle.Regular, firstFlag, secondFlag, 7);
                    s4dtd.TextLabel fallbackLabel4 = new s4dtd.TextLabel("20000",
                        fallbackPoint4, textColor,
                        fontSize, alignment, visible,
                        TextStyle.Regular, firstFlag, secondFlag, 6);
                    s4dtd.TextLabel fallbackLabel5 = new s4dtd.TextLabel("20000",
                        fallbackPoint5, textColor,
                        fontSize, alignment, visible,
                        TextStyle.Regular, firstFlag, secondFlag, 5);

                    slots.Add(new FilterSlot(-1, null, fallbackLabel1,
                    ProcessingMode.Active));
                    slots.Add(new FilterSlot(-1, null, fallbackLabel2,
                    ProcessingMode.Active));
                    slots.Add(new FilterSlot(-1, null, fallbackLabel3,
                        ProcessingMode.Active));
                    slots.Add(new FilterSlot(-1, null, fallbackLabel4,
                        ProcessingMode.Active));
                    slots.Add(new FilterSlot(-1, null, fallbackLabel5,
                        ProcessingMode.Active));
                }

                slots.Add(new FilterSlot(frequency, line, label,
                    ProcessingMode.Bypassed));
            }

            // Labels for these frequencies get priority 10, and all others keep 0. The inner loop
            // stops at the first slot whose channel matches; because the extra captions use
            // channel -1, the match for 20000 is the regular slot.
            IList<int> emphasizedFrequencies = new List<int> {
                30, 40, 50, 70, 100, 
                200, 300, 400, 600, 800,
                1000, 2000, 3000, 4000, 6000,
                10000, 20000 };

            foreach (int emphasized in emphasizedFrequencies)
            {
                foreach (FilterSlot slot in slots)
                {
                    if (slot.Channel == emphasized)
                    {
                        (slot.Label as s4dtd.TextLabel).Priority =
                            10;
                        break;
                    }
                }
            }

            // Removes the lines and captions of the 22 Hz and 22400 Hz slots, so neither outer
            // frequency is drawn or labeled.
            ClearEdgeLines(slots);
            ClearEdgeLabels(slots);
            return slots;
        }

        /// <summary>
        /// Returns the left, right, bottom and top edges of the unit square as four two-point
        /// curves in the palette's border color.
        /// </summary>
        internal static IList<Guide> CreateBorderLines(LogAxisScale scale, ColorPalette palette, int lineWidth,
            AnchorKind anchorKind, Arrangement arrangement)
        {
            List<List<CurvePoint>> borders = new List<List<CurvePoint>> {
                new List<CurvePoint> {
                    new CurvePoint(0, 1),
                    new CurvePoint(0, 0),
                },
                new List<CurvePoint> {
                    new CurvePoint(1, 1),
                    new CurvePoint(1, 0),
                },
                new List<CurvePoint> {
                    new CurvePoint(0, 0),
                    new CurvePoint(1, 0),
                },
                new List<CurvePoint> {
                    new CurvePoint(0, 1),
                    new CurvePoint(1, 1),
                },
            };

            IList<Guide> lines = new List<Guide>();

            for (byte index = 0; index < 4; index++)
            {
                lines.Add(new s4dtd.InterpolatedCurve(
                        borders[index], palette.GetColor("VirtualEQ_ChartBorderColor")));
            }
            return lines;
        }

        /// <summary>
        /// Drops the labels of the first and last slots; the list must not be empty.
        /// </summary>
        private static void ClearEdgeLabels(IList<FilterSlot> slots)
        {
            int first = 0;
            int last = slots.Count - 1;
            slots[first].Label = null;
            slots[last].Label = null;
        }

        /// <summary>
        /// Removes the lines of the first and last slots and marks both Active, so the outermost
        /// grid positions draw no line. With a single slot, both steps touch the same entry.
        /// </summary>
        private static void ClearEdgeLines(IList<FilterSlot> slots)
        {
            int first = 0;
            int last = slots.Count - 1;
            slots[first].Line = null;
            slots[first].Mode = ProcessingMode.Active;
            slots[last].Line = null;
            slots[last].Mode = ProcessingMode.Active;
        }
    }
}
