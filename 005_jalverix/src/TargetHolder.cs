/// <summary>
/// Stores an optional target array and copies it on both set and get, so no caller shares the
/// stored array; setting null clears it.
/// </summary>
public class TargetHolder
{
	private double[] target;

	public double[] Target()
	{
		if (this.target == null)
		{
			return null;
		}
		return (double[])this.target.Clone();
	}

	public void Target(double[] value)
	{
		if (value == null)
		{
			this.target = null;
		}
		else
		{
			this.target = (double[])value.Clone();
		}
	}
}
