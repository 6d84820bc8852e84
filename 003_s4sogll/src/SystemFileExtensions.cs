/*
 * Extension methods on FileInfo that read a system definition from a file and wrap it in one of
 * three source models. Each Load*System method calls LoadSystemDefinition, which throws on a
 * failed load, so a model constructor only ever receives a loaded definition.
 */
using System.IO;
using System.Linq;
using System.Numerics;

/// <summary>
/// Class with utility methods for GLL.
/// </summary>
public static class SystemFileExtensions
{
    /// <summary>
    /// Load GLL from file.
    /// </summary>
    /// <param name="file">The file to load.</param>
    /// <returns></returns>
    public static FilterSpecSet LoadSystemDefinition(this FileInfo file)
    {
        FilterSpecSet gllDef;
        // The return value reports success and the out parameter carries the definition. FullName
        // gives the loader an absolute path even for a relative FileInfo.
        if (!SystemLoader.lbnc(file.FullName, out gllDef))
        {
            throw new FileLoadException(string.Format("Could not load a GLL from {0}", file.FullName));
        }
        return gllDef;
    }

    /// <summary>
    /// Instantiate a GLL source model using the given file.
    /// </summary>
    /// <param name="file"></param>
    /// <returns></returns>
    public static ClusterView LoadCompactSystem(this FileInfo file)
    {
        // Unlike SystemFactory, no check of the definition's type is made before the model is
        // built.
        return new ClusterView(file.LoadSystemDefinition());
    }

    /// <summary>
    /// Instantiate a GLL source model using the given file.
    /// </summary>
    /// <param name="file"></param>
    /// <returns></returns>
    public static LinearrayView LoadFullSystem(this FileInfo file)
    {
        return new LinearrayView(file.LoadSystemDefinition());
    }

    /// <summary>
    /// Instantiate a GLL source model using the given file.
    /// </summary>
    /// <param name="file"></param>
    /// <returns></returns>
    public static LoudspeakerView LoadSparseSystem(this FileInfo file)
    {
        return new LoudspeakerView(file.LoadSystemDefinition());
    }
}
