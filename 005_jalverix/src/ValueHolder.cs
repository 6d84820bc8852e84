/// <summary>
/// Holder class for a set of filter gains.
/// </summary>
public class ValueHolder
{
	private FilterGains value;
	/// <summary>
	/// The initial gains go through the Value setter, so construction and later assignment store a
	/// value the same way, null included.
	/// </summary>
	public ValueHolder(FilterGains optimizationResult)
	{
		this.Value = optimizationResult;
	}

	public FilterGains Value
	{
		get => this.value;
		set => this.value = value;
	}
}
