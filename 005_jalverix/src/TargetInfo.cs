/*
 * Plain holder for one target: a name, an area kind, a weight, lower and upper bounds, a target
 * bound, a distribution and a list of values. Every setter only stores its value, with no checks
 * or notifications, and the value list is held by reference as given. It derives from DataSource,
 * which lets the controller run it on reset.
 */
using System.Collections.Generic;
using System.ComponentModel;

internal class TargetInfo : DataSource
{
	private readonly string name;

	private AreaKind coordinates;

	private double weight;

	private Bound lowerBound;

	private Bound upperBound;

	private Bound target;

	private Distribution distribution;

	private IList<double> values;

	public string Name
	{
		get
		{
			return name;
		}
	}

	public AreaKind Coordinates
	{
		get
		{
			return coordinates;
		}
		set
		{
			coordinates = value;
		}
	}

	public double Weight
	{
		get
		{
			return weight;
		}
		set
		{
			weight = value;
		}
	}

	public Bound LowerBound
	{
		get
		{
			return lowerBound;
		}
		set
		{
			lowerBound = value;
		}
	}

	public Bound UpperBound
	{
		get
		{
			return upperBound;
		}
		set
		{
			upperBound = value;
		}
	}

	public Bound Target
	{
		get
		{
			return target;
		}
		set
		{
			target = value;
		}
	}

	public Distribution Distribution
	{
		get
		{
			return distribution;
		}
		set
		{
			distribution = value;
		}
	}

	public IList<double> Values
	{
		get
		{
			return values;
		}
		set
		{
			values = value;
		}
	}

	public event PropertyChangedEventHandler ValueChanged;
}
