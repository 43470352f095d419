// Stand-in for NGUI's UIWidget: a rectangle of width x height centred on its transform (centre pivot).
using UnityEngine;

public class UIWidget : UIRect
{
    [SerializeField] private int mWidth = 100;
    [SerializeField] private int mHeight = 100;
    [SerializeField] private int mDepth;
    [SerializeField] private Color mColor = Color.white;

    public int width
    {
        get { return mWidth; }
        set { mWidth = value; }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = value; }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public Vector2 localSize
    {
        get { return new Vector2(mWidth, mHeight); }
    }

    /// <summary>Bounds in the widget's own space.</summary>
    public Bounds CalculateBounds()
    {
        return CalculateBounds(null);
    }

    /// <summary>Bounds of the widget's corners in relativeParent's space (the widget's own space when null).</summary>
    public Bounds CalculateBounds(Transform relativeParent)
    {
        if (relativeParent == null)
        {
            return new Bounds(Vector3.zero, new Vector3(mWidth, mHeight, 0f));
        }
        return BoundsIn(relativeParent);
    }

    // The corners taken through the widget's transform into 'space' (world space when null).
    internal Bounds BoundsIn(Transform space)
    {
        float x = mWidth * 0.5f, y = mHeight * 0.5f;
        var b = new Bounds(Corner(-x, -y, space), Vector3.zero);
        b.Encapsulate(Corner(-x, y, space));
        b.Encapsulate(Corner(x, y, space));
        b.Encapsulate(Corner(x, -y, space));
        return b;
    }

    private Vector3 Corner(float x, float y, Transform space)
    {
        var world = transform.TransformPoint(new Vector3(x, y, 0f));
        return space != null ? space.InverseTransformPoint(world) : world;
    }

    // Sides without a target keep their place; the widget is re-centred between its four sides.
    protected override void OnAnchor()
    {
        var parent = transform.parent;
        var pos = transform.localPosition;
        float left = pos.x - mWidth * 0.5f, right = pos.x + mWidth * 0.5f;
        float bottom = pos.y - mHeight * 0.5f, top = pos.y + mHeight * 0.5f;
        if (leftAnchor.target) left = leftAnchor.Place(parent, 0);
        if (rightAnchor.target) right = rightAnchor.Place(parent, 0);
        if (bottomAnchor.target) bottom = bottomAnchor.Place(parent, 1);
        if (topAnchor.target) top = topAnchor.Place(parent, 1);
        mWidth = Mathf.RoundToInt(right - left);
        mHeight = Mathf.RoundToInt(top - bottom);
        transform.localPosition = new Vector3((left + right) * 0.5f, (bottom + top) * 0.5f, pos.z);
    }
}
