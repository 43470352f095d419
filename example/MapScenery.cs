// The host's part: the map's scenery.
using UnityEngine;

public static partial class Scenes
{
    private static void BuildMapScenery(GameObject follow)
    {
    }
}
