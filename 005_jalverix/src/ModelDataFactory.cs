/*
 * Exported provider that returns a new FilterDesignData on every GetScene call.
 */
using System.ComponentModel.Composition;

[Export]
public class ModelDataFactory : ISceneProvider
{
    public IScene GetScene()
    {
        return new FilterDesignData();
    }
}
