// Stand-in for NGUI's UIGrid: lays its active children out in cells, row by row or column by column.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    /// <summary>Cells in a line before the next line starts; 0 puts all in one line.</summary>
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    /// <summary>Puts the active children in order into cells: x grows right, y grows down; z is kept.</summary>
    public void Reposition()
    {
        Layout(null);
    }

    /// <summary>Parents the transform under the grid and lays the children out again.</summary>
    public void AddChild(Transform trans)
    {
        trans.parent = transform;
        Layout(null);
    }

    /// <summary>Lays the children out without the transform (it stays parented); false if it is not a child.</summary>
    public bool RemoveChild(Transform t)
    {
        if (t == null || t.parent != transform)
        {
            return false;
        }
        Layout(t);
        return true;
    }

    private void Layout(Transform skip)
    {
        var children = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            if (child != skip && child.gameObject.activeSelf)
            {
                children.Add(child);
            }
        }

        int x = 0, y = 0;
        foreach (var child in children)
        {
            float z = child.localPosition.z;
            child.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }
}
