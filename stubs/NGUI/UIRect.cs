// Stand-in for NGUI's UIRect: the anchored rectangle that widgets and panels derive from.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    /// <summary>
    /// One side's anchor: the side sits at 'relative' across the target's rectangle (0 = left/bottom,
    /// 1 = right/top) plus 'absolute' units. A target without a widget is a point.
    /// </summary>
    [Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;

        public AnchorPoint()
        {
        }

        public AnchorPoint(float relative)
        {
            this.relative = relative;
        }

        // The anchored side's coordinate on the axis (0 = x, 1 = y) in the space of 'space' (world when null).
        internal float Place(Transform space, int axis)
        {
            var widget = target.GetComponent<UIWidget>();
            Bounds b = widget != null
                ? widget.BoundsIn(space)
                : new Bounds(space != null ? space.InverseTransformPoint(target.position) : target.position, Vector3.zero);
            float lo = axis == 0 ? b.min.x : b.min.y;
            float hi = axis == 0 ? b.max.x : b.max.y;
            return lo + (hi - lo) * relative + absolute;
        }
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    public abstract float alpha { get; set; }

    public bool isAnchored
    {
        get { return leftAnchor.target || rightAnchor.target || bottomAnchor.target || topAnchor.target; }
    }

    /// <summary>Moves and resizes the rectangle to its anchors now.</summary>
    public void UpdateAnchors()
    {
        if (isAnchored)
        {
            OnAnchor();
        }
    }

    protected abstract void OnAnchor();
}
