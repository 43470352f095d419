// The host's part: the map's gags, balloon ride and minigame markers.
using UnityEngine;

public static partial class Scenes
{
    private static void BuildMapGags(GameObject landscape)
    {
    }
}
