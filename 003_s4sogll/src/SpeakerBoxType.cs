/// <summary>
/// Holds one speaker box definition read from a ConfigContext. Scalar properties are copied once,
/// each output bank becomes an ObjectInfo stored both by name and in bank order, and each input
/// spec becomes an InputConfig keyed by name. Count equals the number of banks, except when the
/// only input is named noinput; then it is zero and IsFixed is false. Transforms turns the rigging
/// frame's links into line segments in remapped coordinates and appends mirrored copies after the
/// primary segments.
/// </summary>
public class SpeakerBoxType : ISystemSource {
    private readonly Frame frame;

    private readonly Point origin;

    private readonly double length;

    private readonly System.Collections.Generic.Dictionary<string, ILabeledGroup> inputs;

    private readonly string name;

    private readonly string label;

    private readonly int count;

    private readonly Point position;

    private readonly Point velocity;

    private readonly System.Collections.Generic.List<ObjectInfo> outputList;

    private readonly System.Collections.Generic.Dictionary<string, ObjectInfo> outputs;

    private readonly double mass;

    private readonly double damping;

    private ConfigContext context;

    internal SpeakerBoxType(FilterSpecSet cjpp, ConfigContext cjpq) {
        outputList = new System.Collections.Generic.List<ObjectInfo>();
        outputs = new System.Collections.Generic.Dictionary<string, ObjectInfo>();
        context = cjpq;
        name = cjpq.Name;
        label = cjpq.Label;
        position = cjpq.Position;
        velocity = cjpq.Velocity;
        damping = cjpq.Damping;
        origin = cjpq.Origin;
        length = cjpq.Length;
        mass = cjpq.Mass;
        frame = cjpq.Frame;
        count = cjpq.Banks.Count;
        // ObjectInfo receives the bank's index, so list order and index agree. A repeated bank
        // name throws from Dictionary.Add.
        for (int a = 0; a < cjpq.Banks.Count; a++) {
            ObjectInfo b = new ObjectInfo(a, cjpq.Banks[a]);
            outputs.Add(cjpq.Banks[a].Name, b);
            outputList.Add(b);
        }

        inputs = new System.Collections.Generic.Dictionary<string, ILabeledGroup>();
        // Input names must also be unique. Each InputConfig is given the filter specs and the
        // whole context.
        for (int a = 0; a < cjpq.InputSpecs.Count; a++) {
            inputs.Add(cjpq.InputSpecs[a].Name, new InputConfig(cjpp, cjpq.InputSpecs[a], cjpq));
        }

        // Banks are still registered, but a type whose only input is noinput reports a count of
        // zero.
        if (cjpq.InputSpecs.Count == 1 && cjpq.InputSpecs[0].Name == "noinput") {
            count = 0;
        }
    }

    public string Name => name;

    public Frame Frame => frame;

    /// <summary>
    /// Each tuple is one segment: first endpoint x, y, z, then second endpoint x, y, z.
    /// </summary>
    public System.Collections.Generic.IEnumerable<System.Tuple<double, double, double, double, double, double>> Transforms {
        get {
            System.Collections.Generic.List<System.Tuple<double, double, double, double, double, double>> result =
                new System.Collections.Generic.List<System.Tuple<double, double, double, double, double, double>>();
            FrameLinkList links = frame.Links;
            for (int i = 0; i < links.Count; i++) {
                // Link entries are signed one-based node numbers. The magnitude picks the node and
                // the sign flips the resulting y.
                FrameNode first = frame.Nodes[System.Math.Abs(links[i][0]) - 1];
                FrameNode second = frame.Nodes[System.Math.Abs(links[i][1]) - 1];
                // Coordinates are remapped: new x is minus the node's second coordinate, new y is
                // the signed first coordinate, and z is unchanged. Example: link (2, -3) with node
                // 2 at (1, 4, 5) and node 3 at (2, 6, 7) gives a segment from (-4, 1, 5) to (-6,
                // -2, 7).
                double firstX = -first.Location[1];
                double firstY = (links[System.Math.Abs(i)][0] > 0
                                    ? 1
                                    : -1) *
                                first.Location[0];
                double firstZ = first.Location[2];
                double secondX = -second.Location[1];
                double secondY = (links[System.Math.Abs(i)][1] > 0
                                    ? 1
                                    : -1) *
                                second.Location[0];
                double secondZ = second.Location[2];
                result.Add(
                    new System.Tuple<double, double, double, double, double, double>(firstX,
                        firstY, firstZ, secondX, secondY, secondZ));
            }

            // A second pass adds a mirrored segment for each link with HasMirror, after all
            // primary segments. Both of its endpoints take the y sign from the link's first entry,
            // inverted.
            for (int i = 0; i < links.Count; i++) {
                if (links[i].HasMirror) {
                    FrameNode first = frame.Nodes[
                        System.Math.Abs(links[i][0]) -
                        1];
                    FrameNode second = frame.Nodes[
                        System.Math.Abs(links[i][1]) -
                        1];
                    double firstX = -first.Location[1];
                    double firstY = (links[System.Math.Abs(i)][0] > 0
                                        ? -1
                                        : 1) *
                                    first.Location[0];
                    double firstZ = first.Location[2];
                    double secondX = -second.Location[1];
                    double secondY = (links[System.Math.Abs(i)][0] > 0
                                        ? -1
                                        : 1) *
                                    second.Location[0];
                    double secondZ = second.Location[2];
                    result.Add(
                        new System.Tuple<double, double, double, double, double, double>(firstX,
                            firstY, firstZ, secondX, secondY, secondZ));
                }
            }

            return result;
        }
    }

    public Point Origin => origin;

    public double Mass => mass;

    public double Length => length;

    public string Label => label;

    public Point Position => position;

    public Point Velocity => velocity;

    /// <summary>
    /// True only when Count is positive, so types without banks and noinput types are not fixed.
    /// </summary>
    public bool IsFixed => count > 0;

    public double Damping => damping;

    public int Count => count;

    public System.Collections.Generic.IDictionary<string, ObjectInfo> Outputs => outputs;

    public System.Collections.Generic.IEnumerable<ObjectInfo> OutputList => outputList;

    public System.Collections.Generic.IDictionary<string, ILabeledGroup> Inputs => inputs;
}
