/*
 * Exported provider that returns a new FilterDesignData on every GetScene call.
 */
using System.ComponentModel.Composition;

[Export]
[Export(typeof(ISceneProvider))]
public class ModelDataFactory : ISceneProvider
{
    public IScene GetScene()
    {
        return new FilterDesignData();
    }
}
