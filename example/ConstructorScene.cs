// The host's part: the Constructor scene.
using UnityEngine;

public static partial class Scenes
{
    public static void BuildConstructor()
    {
        MinigameCamera();
    }
}
