/// <summary>
/// Value pairing a sample's position in its spec's list with its name and point; the setters are
/// private, so the values are fixed once the constructor has run.
/// </summary>
public struct SampleEntry
{
    private int index;
    private string name;
    private Point position;

    internal SampleEntry(int index, string name, Point position) : this()
    {
        Index = index;
        Name = name;
        Position = position;
    }

    public int Index
    {
        get { return index; }
        private set { index = value; }
    }

    public string Name
    {
        get { return name; }
        private set { name = value; }
    }

    public Point Position
    {
        get { return position; }
        private set { position = value; }
    }
}
