// The host's part: the Wearing scene.
using UnityEngine;

public static partial class Scenes
{
    public static void BuildWearing()
    {
        MinigameCamera();
    }
}
