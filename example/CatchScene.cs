// The host's part: the Catch scene.
using UnityEngine;

public static partial class Scenes
{
    public static void BuildCatch()
    {
        MinigameCamera();
    }
}
