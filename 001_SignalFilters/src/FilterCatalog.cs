/*
 * Creates response calculators with default design settings, and publishes static tables of the
 * orders, response kinds and topologies each scale and kind supports. The creation methods only
 * forward their arguments to the matching calculator. Checking arguments against the tables is
 * left to whoever calls LookupEntries, LookupShapes and LookupKinds. Each lookup uses Single, so
 * every key must occur exactly once in its table.
 */
#region Using Directives

using System.ComponentModel.Composition;
using System.Linq;

#endregion

#region Export Implementation

[Export]
internal class FilterCatalog : IResponseBuilder
{
    /// <summary>
    /// These defaults fill every omitted optional argument below, so CreateFilter() alone yields a
    /// Standard, SecondKind, order-2 response at reference frequency 1.0.
    /// </summary>
    const int defaultOrder = 2;
    const double defaultFrequency = 1.0;
    const double defaultAttenuation = 10.0;
    const double defaultCutoff = 1.0;
    const ResponseKind defaultKind = ResponseKind.Standard;
    const Topology defaultTopology = Topology.SecondKind;

    /// <summary>
    /// Allowed orders for each pair of scale and response kind.
    /// </summary>
    static readonly CatalogEntry[] availableEntries;

    static readonly ShapeEntry[] availableShapes;

    static readonly OrderEntry[] availableOrders;

    /// <summary>
    /// The static constructor runs once, before the first use of the class, so the tables are ready
    /// for both the instance and the static lookup methods.
    /// </summary>
    static FilterCatalog()
    {
        // Squared entries list only even orders because FilterMath halves the order for that kind.
        // Reference entries stop at 2 because BuildPolynomial only builds first- or second-order
        // rows.
        availableEntries = new[]
        {
            new CatalogEntry(ScaleKind.Level0, ResponseKind.Standard,
                new[] {1, 2, 3, 4, 5, 6, 7, 8}),
            new CatalogEntry(ScaleKind.Level0, ResponseKind.Inverse,
                new[] {1, 2, 3, 4, 5, 6, 7, 8}),
            new CatalogEntry(ScaleKind.Level0, ResponseKind.Squared,
                new[] {2, 4, 6, 8}),
            new CatalogEntry(ScaleKind.Level1, ResponseKind.Standard,
                new[] {1, 2, 3, 4, 5, 6, 7, 8}),
            new CatalogEntry(ScaleKind.Level1, ResponseKind.Inverse,
                new[] {1, 2, 3, 4, 5, 6, 7, 8}),
            new CatalogEntry(ScaleKind.Level1, ResponseKind.Squared,
                new[] {2, 4, 6, 8}),
            new CatalogEntry(ScaleKind.Level2, ResponseKind.Standard,
                new[] {1, 2, 3, 4, 5, 6, 7, 8}),
            new CatalogEntry(ScaleKind.Level2, ResponseKind.Inverse,
                new[] {1, 2, 3, 4, 5, 6, 7, 8}),
            new CatalogEntry(ScaleKind.Level2, ResponseKind.Squared,
                new[] {2, 4, 6, 8}),
            new CatalogEntry(ScaleKind.Level2, ResponseKind.Reference,
                new[] {1, 2}),
            new CatalogEntry(ScaleKind.Level3, ResponseKind.Reference,
                new[] {2}),
            new CatalogEntry(ScaleKind.Level4, ResponseKind.Reference,
                new[] {2}),
            new CatalogEntry(ScaleKind.Level5, ResponseKind.Reference,
                new[] {1}),
            new CatalogEntry(ScaleKind.Level6, ResponseKind.Reference,
                new[] {1})
        };

        // Response kinds offered per scale. Level2 is the only scale offering both the three
        // general kinds and Reference.
        availableShapes = new[]
        {
            new ShapeEntry(ScaleKind.Level0, new[]
            {
                ResponseKind.Standard, ResponseKind.Squared, ResponseKind.Inverse
            }),
            new ShapeEntry(ScaleKind.Level1, new[]
            {
                ResponseKind.Standard, ResponseKind.Squared, ResponseKind.Inverse
            }),
            new ShapeEntry(ScaleKind.Level2, new[]
            {
                ResponseKind.Standard, ResponseKind.Squared, ResponseKind.Inverse, ResponseKind.Reference
            }),
            new ShapeEntry(ScaleKind.Level3, new[] {ResponseKind.Reference}),
            new ShapeEntry(ScaleKind.Level4, new[] {ResponseKind.Reference}),
            new ShapeEntry(ScaleKind.Level5, new[] {ResponseKind.Reference}),
            new ShapeEntry(ScaleKind.Level6, new[] {ResponseKind.Reference})
        };

        // Reference gets a one-element array holding the default Topology value, because its
        // scalar in FilterMath is 1.0 whatever the topology.
        availableOrders = new[]
        {
            new OrderEntry(ResponseKind.Standard, new[] {Topology.SecondKind}),
            new OrderEntry(ResponseKind.Inverse, new[]
            {
                Topology.SecondKind, Topology.ThirdKind, Topology.FourthKind
            }),
            new OrderEntry(ResponseKind.Squared, new[] {Topology.ThirdKind}),
            new OrderEntry(ResponseKind.Reference, new Topology[1])
        };
    }

    public IResponseCalculator CreateFilter(ResponseKind _kind = defaultKind,
        Topology _topology = defaultTopology, int _order = defaultOrder,
        double _frequency = defaultFrequency)
    {
        return new PrototypeResponse(_kind, _topology, _order, _frequency);
    }

    /// <summary>
    /// Forwards the same four arguments as CreateFilter, but to SquaredResponse.
    /// </summary>
    public IResponseCalculator CreateFilterInverse(ResponseKind _kind = defaultKind,
        Topology _topology = defaultTopology, int _order = defaultOrder,
        double _frequency = defaultFrequency)
    {
        return new SquaredResponse(_kind, _topology, _order, _frequency);
    }

    /// <summary>
    /// ReciprocalResponse uses _cutoff only for the Reference kind, where it sets the middle
    /// polynomial coefficient.
    /// </summary>
    public IResponseCalculator CreateFilterWithGain(ResponseKind _kind = defaultKind,
        Topology _topology = defaultTopology, int _order = defaultOrder,
        double _frequency = defaultFrequency, double _cutoff = defaultCutoff)
    {
        return new ReciprocalResponse(_kind, _topology, _order, _frequency, _cutoff);
    }

    /// <summary>
    /// Like CreateAttenuation below, this fixes the order at 1. Only frequency, cutoff and
    /// attenuation come from the caller.
    /// </summary>
    public IResponseCalculator CreateGainCurve(double _frequency = defaultFrequency,
        double _cutoff = defaultCutoff, double _attenuation = defaultAttenuation)
    {
        return new CrossoverResponse(1, _frequency, _cutoff, _attenuation);
    }

    public IResponseCalculator CreateAttenuation(double _frequency = defaultFrequency,
        double _cutoff = defaultCutoff, double _attenuation = defaultAttenuation)
    {
        return new ShelfResponse(1, _frequency, _cutoff, _attenuation);
    }

    /// <summary>
    /// Unlike the two methods above, this and CreateScaledResponse pass the caller's order through.
    /// </summary>
    public IResponseCalculator CreateSquaredResponse(int _order = defaultOrder,
        double _frequency = defaultFrequency, double _cutoff = defaultCutoff,
        double _attenuation = defaultAttenuation)
    {
        return new GainResponse(_order, _frequency, _cutoff, _attenuation);
    }

    public IResponseCalculator CreateScaledResponse(int _order = defaultOrder,
        double _frequency = defaultFrequency, double _cutoff = defaultCutoff,
        double _attenuation = defaultAttenuation)
    {
        return new AttenuatedResponse(_order, _frequency, _cutoff, _attenuation);
    }

    /// <summary>
    /// Single throws InvalidOperationException when the pair is missing, for example (Level3,
    /// Standard). The returned array is the stored table row, so changing it changes later lookups.
    /// </summary>
    public static int[] LookupEntries(ScaleKind _shape, ResponseKind _kind)
    {
        var selected = availableEntries.Single(_entry => _entry.Family == _shape && _entry.Kind == _kind);
        return selected.Orders;
    }

    /// <summary>
    /// Every scale from Level0 to Level6 has exactly one entry, so these scales never throw here.
    /// </summary>
    public static ResponseKind[] LookupShapes(ScaleKind _shape)
    {
        var selected = availableShapes.Single(_entry => _entry.Family == _shape);
        return selected.Kinds;
    }

    /// <summary>
    /// For Reference the result is the one-element array set up in the static constructor.
    /// </summary>
    public static Topology[] LookupKinds(ResponseKind _kind)
    {
        var selected = availableOrders.Single(_entry => _entry.Family == _kind);
        return selected.Topologies;
    }

    #region Nested Types

    /// <summary>
    /// Read-only holder for one row of availableEntries. The orders array is kept by reference, not
    /// copied.
    /// </summary>
    public class CatalogEntry
    {
        readonly ScaleKind family;
        readonly ResponseKind kind;
        readonly int[] orders;

        public CatalogEntry(ScaleKind _family, ResponseKind _kind, int[] _orders)
        {
            family = _family;
            kind = _kind;
            orders = _orders;
        }

        public ScaleKind Family
        {
            get { return family; }
        }

        public ResponseKind Kind
        {
            get { return kind; }
        }

        public int[] Orders
        {
            get { return orders; }
        }
    }

    public class ShapeEntry
    {
        readonly ScaleKind family;
        readonly ResponseKind[] kinds;

        public ShapeEntry(ScaleKind _family, ResponseKind[] _kinds)
        {
            family = _family;
            kinds = _kinds;
        }

        public ScaleKind Family
        {
            get { return family; }
        }

        public ResponseKind[] Kinds
        {
            get { return kinds; }
        }
    }

    public class OrderEntry
    {
        readonly ResponseKind family;
        readonly Topology[] topologies;

        public OrderEntry(ResponseKind _family, Topology[] _topologies)
        {
            family = _family;
            topologies = _topologies;
        }

        public ResponseKind Family
        {
            get { return family; }
        }

        public Topology[] Topologies
        {
            get { return topologies; }
        }
    }

    #endregion
}

#endregion
