// Stand-in for NGUI's UIScrollView.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    /// <summary>
    /// Moves the content back inside the panel's clipped area. Panels have no clipping here, so
    /// the content is never outside it: nothing moves and the answer is false.
    /// </summary>
    public bool RestrictWithinBounds(bool instant)
    {
        return false;
    }
}
