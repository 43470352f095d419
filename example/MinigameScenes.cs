// The host's part: the minigame scenes that the map's entry points load.
using UnityEngine;

public static partial class Scenes
{
    private static void RegisterMinigameScenes()
    {
        EngineHost.RegisterScene("Constructor", BuildConstructor);
        EngineHost.RegisterScene("Eraser", BuildEraser);
        EngineHost.RegisterScene("Plastic", BuildPlastic);
        EngineHost.RegisterScene("Catch", BuildCatch);
        EngineHost.RegisterScene("Wearing", BuildWearing);
    }

    /// <summary>The camera every minigame scene has.</summary>
    public static Camera MinigameCamera()
    {
        var camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -10);
        camera.tag = "MainCamera";
        return camera;
    }
}
