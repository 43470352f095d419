// Stand-in for Unity's LayerMask, Gizmos and Profiler (UnityEngine).
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] _builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(_builtIn, layerName);
        }

    }

    // Editor drawing: nothing is drawn.
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }

    public static class Profiler
    {
        public static int maxNumberOfSamplesPerFrame { get; set; }
    }
}

namespace UnityEngine.Assertions
{
    // Unity's UnityEngine.Assertions namespace: the game imports it and uses nothing from it.
    public static class Assert
    {
    }
}

namespace UnityEngine.UI
{
    // Unity's UnityEngine.UI namespace (uGUI): the game imports it and uses nothing from it.
    public class Graphic : MonoBehaviour
    {
    }
}
