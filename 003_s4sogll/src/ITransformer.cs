/// <summary>
/// Turns a Response, such as one from IConverter, into a ConvertedFilter.
/// </summary>
public interface ITransformer
{
    ConvertedFilter Transform(Response response);
}
