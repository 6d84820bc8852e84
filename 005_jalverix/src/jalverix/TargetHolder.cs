/*
 * Holds target values as a private copy: SetValues stores a clone of the input or clears on null,
 * and GetValues returns a fresh clone or null.
 */
namespace jalverix
{
  public class TargetHolder
  {
    public double[] GetValues()
    {
      return this._values != null ? (double[])this._values.Clone() : null;
    }

    public void SetValues( double[] values )
    {
      if( values != null )
      {
        this._values = (double[])values.Clone();
      }
      else
      {
        this._values = null;
      }
    }

    private double[] _values;
  }
}
