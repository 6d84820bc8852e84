// One grid step of the chart: its value (a frequency or a gain), its grid line and its label, and which of
// the chart's grids draws it (ProcessingMode: Idle = lines, Active = labels, Bypassed = both).
namespace App.Grid
{
    internal class FilterSlot
    {
        internal FilterSlot(int channel, InterpolatedCurve line, TextLabel label, ProcessingMode mode)
        {
            Channel = channel;
            Line = line;
            Label = label;
            Mode = mode;
        }

        internal int Channel { get; }
        internal InterpolatedCurve Line { get; set; }
        internal TextLabel Label { get; set; }
        internal ProcessingMode Mode { get; set; }
    }
}
