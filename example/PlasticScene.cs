// The host's part: the Plastic scene.
using UnityEngine;

public static partial class Scenes
{
    public static void BuildPlastic()
    {
        MinigameCamera();
    }
}
