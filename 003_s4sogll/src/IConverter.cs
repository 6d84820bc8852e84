/// <summary>
/// Converts a FilterBank into a Response, which ITransformer.Transform accepts as input.
/// </summary>
public interface IConverter
{
    Response Convert(FilterBank bank);
}
