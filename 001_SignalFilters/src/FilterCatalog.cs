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

namespace SignalFilters
{
#region Export Implementation

[Export]
public class FilterFactory : IModelDesigner
{
    /// <summary>
    /// These defaults fill every omitted optional argument below, so CreateFilter() alone yields a
    /// Standard, SecondKind, order-2 response at reference frequency 1.0.
    /// </summary>
    const int defaultOrder = 2;
    const double defaultFrequency = 1.0;
    const double defaultAttenuation = 10.0;
    const double defaultCutoff = 1.0;
    const ResponseKind defaultKind = ResponseKind.Magnitude;
    const Sequence defaultTopology = Sequence.Zeroth;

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
    static FilterFactory()
    {
        // Squared entries list only even orders because FilterMath halves the order for that kind.
        // Reference entries stop at 2 because BuildPolynomial only builds first- or second-order
        // rows.
        availableEntries = new[]
        {
            new CatalogEntry(Grade.MinusOne, ResponseKind.Magnitude,
                new[] {1, 2, 3, 4, 5, 6, 7, 8}),
            new CatalogEntry(Grade.MinusOne, ResponseKind.Phase,
                new[] {1, 2, 3, 4, 5, 6, 7, 8}),
            new CatalogEntry(Grade.MinusOne, ResponseKind.GroupDelay,
                new[] {2, 4, 6, 8}),
            new CatalogEntry(Grade.PlusOne, ResponseKind.Magnitude,
                new[] {1, 2, 3, 4, 5, 6, 7, 8}),
            new CatalogEntry(Grade.PlusOne, ResponseKind.Phase,
                new[] {1, 2, 3, 4, 5, 6, 7, 8}),
            new CatalogEntry(Grade.PlusOne, ResponseKind.GroupDelay,
                new[] {2, 4, 6, 8}),
            new CatalogEntry(Grade.MinusTwo, ResponseKind.Magnitude,
                new[] {1, 2, 3, 4, 5, 6, 7, 8}),
            new CatalogEntry(Grade.MinusTwo, ResponseKind.Phase,
                new[] {1, 2, 3, 4, 5, 6, 7, 8}),
            new CatalogEntry(Grade.MinusTwo, ResponseKind.GroupDelay,
                new[] {2, 4, 6, 8}),
            new CatalogEntry(Grade.MinusTwo, ResponseKind.Attenuation,
                new[] {1, 2}),
            new CatalogEntry(Grade.PlusTwo, ResponseKind.Attenuation,
                new[] {2}),
            new CatalogEntry(Grade.MinusThree, ResponseKind.Attenuation,
                new[] {2}),
            new CatalogEntry(Grade.PlusThree, ResponseKind.Attenuation,
                new[] {1}),
            new CatalogEntry(Grade.Zero, ResponseKind.Attenuation,
                new[] {1})
        };

        // Response kinds offered per scale. Level2 is the only scale offering both the three
        // general kinds and Reference.
        availableShapes = new[]
        {
            new ShapeEntry(Grade.MinusOne, new[]
            {
                ResponseKind.Magnitude, ResponseKind.GroupDelay, ResponseKind.Phase
            }),
            new ShapeEntry(Grade.PlusOne, new[]
            {
                ResponseKind.Magnitude, ResponseKind.GroupDelay, ResponseKind.Phase
            }),
            new ShapeEntry(Grade.MinusTwo, new[]
            {
                ResponseKind.Magnitude, ResponseKind.GroupDelay, ResponseKind.Phase, ResponseKind.Attenuation
            }),
            new ShapeEntry(Grade.PlusTwo, new[] {ResponseKind.Attenuation}),
            new ShapeEntry(Grade.MinusThree, new[] {ResponseKind.Attenuation}),
            new ShapeEntry(Grade.PlusThree, new[] {ResponseKind.Attenuation}),
            new ShapeEntry(Grade.Zero, new[] {ResponseKind.Attenuation})
        };

        // Reference gets a one-element array holding the default Topology value, because its
        // scalar in FilterMath is 1.0 whatever the topology.
        availableOrders = new[]
        {
            new OrderEntry(ResponseKind.Magnitude, new[] {Sequence.Zeroth}),
            new OrderEntry(ResponseKind.Phase, new[]
            {
                Sequence.Zeroth, Sequence.First, Sequence.Second
            }),
            new OrderEntry(ResponseKind.GroupDelay, new[] {Sequence.First}),
            new OrderEntry(ResponseKind.Attenuation, new Sequence[1])
        };
    }

    public IResponseModel CreateMagnitudeModel(ResponseKind _kind = defaultKind,
        Sequence _topology = defaultTopology, int _order = defaultOrder,
        double _frequency = defaultFrequency)
    {
        return new ShapedResponse(_kind, _topology, _order, _frequency);
    }

    /// <summary>
    /// Forwards the same four arguments as CreateFilter, but to SquaredResponse.
    /// </summary>
    public IResponseModel CreatePhaseModel(ResponseKind _kind = defaultKind,
        Sequence _topology = defaultTopology, int _order = defaultOrder,
        double _frequency = defaultFrequency)
    {
        return new DirectResponse(_kind, _topology, _order, _frequency);
    }

    /// <summary>
    /// ReciprocalResponse uses _cutoff only for the Reference kind, where it sets the middle
    /// polynomial coefficient.
    /// </summary>
    public IResponseModel CreateGroupDelayModel(ResponseKind _kind = defaultKind,
        Sequence _topology = defaultTopology, int _order = defaultOrder,
        double _frequency = defaultFrequency, double _cutoff = defaultCutoff)
    {
        return new ReciprocalResponse(_kind, _topology, _order, _frequency, _cutoff);
    }

    /// <summary>
    /// Like CreateAttenuation below, this fixes the order at 1. Only frequency, cutoff and
    /// attenuation come from the caller.
    /// </summary>
    public IResponseModel CreateChebyshevModel(double _frequency = defaultFrequency,
        double _cutoff = defaultCutoff, double _attenuation = defaultAttenuation)
    {
        return new SumResponse(1, _frequency, _cutoff, _attenuation);
    }

    public IResponseModel CreateInverseChebyshevModel(double _frequency = defaultFrequency,
        double _cutoff = defaultCutoff, double _attenuation = defaultAttenuation)
    {
        return new GainSumResponse(1, _frequency, _cutoff, _attenuation);
    }

    /// <summary>
    /// Unlike the two methods above, this and CreateScaledResponse pass the caller's order through.
    /// </summary>
    public IResponseModel CreateSummedModel(int _order = defaultOrder,
        double _frequency = defaultFrequency, double _cutoff = defaultCutoff,
        double _attenuation = defaultAttenuation)
    {
        return new GainResponse(_order, _frequency, _cutoff, _attenuation);
    }

    public IResponseModel CreateGainSumModel(int _order = defaultOrder,
        double _frequency = defaultFrequency, double _cutoff = defaultCutoff,
        double _attenuation = defaultAttenuation)
    {
        return new ScaledResponse(_order, _frequency, _cutoff, _attenuation);
    }

    /// <summary>
    /// Single throws InvalidOperationException when the pair is missing, for example (Level3,
    /// Standard). The returned array is the stored table row, so changing it changes later lookups.
    /// </summary>
    public static int[] LookupEntries(Grade _shape, ResponseKind _kind)
    {
        var selected = availableEntries.Single(_entry => _entry.Family == _shape && _entry.Kind == _kind);
        return selected.Orders;
    }

    /// <summary>
    /// Every scale from Level0 to Level6 has exactly one entry, so these scales never throw here.
    /// </summary>
    public static ResponseKind[] LookupShapes(Grade _shape)
    {
        var selected = availableShapes.Single(_entry => _entry.Family == _shape);
        return selected.Kinds;
    }

    /// <summary>
    /// For Reference the result is the one-element array set up in the static constructor.
    /// </summary>
    public static Sequence[] LookupKinds(ResponseKind _kind)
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
        readonly Grade family;
        readonly ResponseKind kind;
        readonly int[] orders;

        public CatalogEntry(Grade _family, ResponseKind _kind, int[] _orders)
        {
            family = _family;
            kind = _kind;
            orders = _orders;
        }

        public Grade Family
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
        readonly Grade family;
        readonly ResponseKind[] kinds;

        public ShapeEntry(Grade _family, ResponseKind[] _kinds)
        {
            family = _family;
            kinds = _kinds;
        }

        public Grade Family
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
        readonly Sequence[] topologies;

        public OrderEntry(ResponseKind _family, Sequence[] _topologies)
        {
            family = _family;
            topologies = _topologies;
        }

        public ResponseKind Family
        {
            get { return family; }
        }

        public Sequence[] Topologies
        {
            get { return topologies; }
        }
    }

    #endregion
}

#endregion
}
