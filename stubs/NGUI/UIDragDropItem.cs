// Stand-in for NGUI's UIDragDropItem (3.7/3.8 shape, Vector2 deltas): turns the drag messages the
// host sends (OnDragStart, OnDrag(Vector2), OnDragEnd) into OnDragDropStart/Move/Release.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
    private bool _dragging;
    private Transform _parent;

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }

    private void OnDragStart()
    {
        if (enabled)
        {
            OnDragDropStart();
        }
    }

    private void OnDrag(Vector2 delta)
    {
        if (enabled && _dragging)
        {
            OnDragDropMove(delta);
        }
    }

    private void OnDragEnd()
    {
        if (enabled && _dragging)
        {
            OnDragDropRelease(UICamera.hoveredObject);
        }
    }

    /// <summary>Starts the drag: remembers the parent and turns the collider off so the surface under the item is hit.</summary>
    protected virtual void OnDragDropStart()
    {
        _dragging = true;
        _parent = transform.parent;
        var c = GetComponent<Collider>();
        if (c != null)
        {
            c.enabled = false;
        }
    }

    protected virtual void OnDragDropMove(Vector2 delta)
    {
        transform.localPosition += (Vector3)delta;
    }

    /// <summary>
    /// Ends the drag: the collider is on again, and the item goes under the UIDragDropContainer of
    /// the surface, or back to the parent it had when the drag started.
    /// </summary>
    protected virtual void OnDragDropRelease(GameObject surface)
    {
        _dragging = false;
        var c = GetComponent<Collider>();
        if (c != null)
        {
            c.enabled = true;
        }
        var container = surface != null ? surface.GetComponentInParent<UIDragDropContainer>() : null;
        if (container != null)
        {
            transform.parent = container.transform;
        }
        else if (_parent != null)
        {
            transform.parent = _parent;
        }
    }
}
