// The host's part: the minigame scenes that the map's entry points load.
public static partial class Scenes
{
    private static void RegisterMinigameScenes()
    {
    }
}
