/*
 * Builds cluster, line array or loudspeaker models from a loaded definition, but only when the
 * definition's phhk type matches the model asked for. The three public methods pass the expected
 * type and a constructor lambda to EaseHelper, which checks first and constructs last.
 */
using System;

/// <summary>
/// Factory class that constructs source models from system definitions.
/// </summary>
public class SystemFactory : IStreamFactory
{
    /// <summary>
    /// Create an instance of a <see cref="ClusterView"/> type source model.
    /// </summary>
    /// <param name="systemDefinition"></param>
    /// <returns></returns>
    public ClusterView CreateReader( FilterSpecSet systemDefinition )
    {
        return this.EaseHelper( systemDefinition, FilterSpecSet.GllType.Cluster, sd => new ClusterView( sd ) );
    }

    /// <summary>
    /// Create an instance of a <see cref="LinearrayView"/> type source model.
    /// </summary>
    /// <param name="systemDefinition"></param>
    /// <returns></returns>
    public LinearrayView CreateWriter( FilterSpecSet systemDefinition )
    {
        return this.EaseHelper( systemDefinition, FilterSpecSet.GllType.Linearray, sd => new LinearrayView( sd ) );
    }

    public LoudspeakerView CreateCursor( FilterSpecSet systemDefinition )
    {
        return this.EaseHelper( systemDefinition, FilterSpecSet.GllType.Loudspeaker, sd => new LoudspeakerView( sd ) );
    }

    /// <summary>
    /// This is the shared check-then-build path. A null definition throws ArgumentNullException,
    /// and the factory runs only after both checks pass, so a mismatched definition never reaches a
    /// model constructor.
    /// </summary>
    private T EaseHelper<T>( FilterSpecSet systemDefinition, FilterSpecSet.GllType selector, Func<FilterSpecSet, T> factory )
    {
        if( systemDefinition is null )
        {
            throw new ArgumentNullException( nameof( systemDefinition ) );
        }
        // For example, a Linearray definition given to CreateReader fails here, and the message
        // names both types.
        if( systemDefinition.phhk != selector )
        {
            throw new ArgumentException(
                $"The definition type of the given system definition ({systemDefinition.phhk}) does not match the requested type ({selector})." );
        }

        return factory( systemDefinition );
    }
}
