// Stand-in for NGUI's UIPanel: the rectangle that groups widgets; it has no clipping here.
using UnityEngine;

public class UIPanel : UIRect
{
    [SerializeField] private float mAlpha = 1f;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = value; }
    }

    // Without clipping a panel has no size of its own to fit to anchors.
    protected override void OnAnchor()
    {
    }
}
