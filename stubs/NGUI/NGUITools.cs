// Stand-in for NGUI's NGUITools: helpers the game calls.
using UnityEngine;

public static class NGUITools
{
    /// <summary>Instantiates prefab under parent with an identity local transform and the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = Object.Instantiate(prefab);
        if (go != null && parent != null)
        {
            var t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>Random.Range with both ends included.</summary>
    public static int RandomRange(int min, int max)
    {
        if (min == max)
        {
            return min;
        }
        return Random.Range(min, max + 1);
    }
}
