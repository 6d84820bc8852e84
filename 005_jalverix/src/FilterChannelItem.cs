internal partial class FilterChannelItem : ChannelGroupDefinition
{
    /// <summary>
    /// All four fields are readonly and exposed through getter-only properties.
    /// </summary>
    private readonly string label;
    private readonly FilterGains filter;
    /// <summary>
    /// Built from the fixed values 1, 0 and 0 for every instance.
    /// </summary>
    private readonly FilterGains defaultFilter = new FilterGains(1d, 0d, 0d);
    private readonly int channel;

    public string Label
    {
        get { return label; }
    }

    public FilterGains Filter
    {
        get { return filter; }
    }

    public FilterGains DefaultFilter
    {
        get { return defaultFilter; }
    }

    public int Channel
    {
        get { return channel; }
    }
}
