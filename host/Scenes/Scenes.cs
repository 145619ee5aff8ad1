using UnityEngine;

/// <summary>
/// The builder of every scene the scripts load, by scene name.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        EngineHost.RegisterScene("Start", StartScene.Build);
        EngineHost.RegisterScene("Levels", LevelsScene.Build);
        EngineHost.RegisterScene("Character", CharacterScene.Build);
        EngineHost.RegisterScene("Main", MainScene.Build);
    }
}
