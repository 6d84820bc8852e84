/// <summary>
/// Stores an area; the getter and setter each wrap it in a new AreaGeometry after a
/// NativeAreaGeometry cast.
/// </summary>
internal class AreaWrapper : AreaBase
{
	private AreaGeometry area;

	public AreaGeometry Area
	{
		get
		{
			return new AreaGeometry((NativeAreaGeometry)area);
		}
		set
		{
			area = new AreaGeometry((NativeAreaGeometry)value);
		}
	}

	public AreaWrapper(AreaGeometry geometry)
	{
		Area = geometry;
	}
}
