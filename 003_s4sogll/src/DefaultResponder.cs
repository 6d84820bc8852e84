/// <summary>
/// Builds a response by passing the filter bank the default-kind sampling filter.
/// </summary>
public class DefaultResponder : IConverter
{
    public Response Convert( FilterBank filterBank )
    {
        Filter filter = Sampling.mevb( Sampling.SamplingKind.Default );
        return filterBank.roes( filter );
    }
}
