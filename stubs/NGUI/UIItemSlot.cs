// Stand-in for NGUI's example UIItemSlot: a slot showing an item; a click swaps the held item
// with the slot's.
using UnityEngine;

public abstract class UIItemSlot : MonoBehaviour
{
    public UISprite icon;
    public UILabel label;

    // The item the player holds, shared by all slots.
    private static InvGameItem _heldItem;

    protected abstract InvGameItem observedItem { get; }

    /// <summary>Puts item in the slot; answers what the player holds afterwards (the old item, or item if refused).</summary>
    protected abstract InvGameItem Replace(InvGameItem item);

    private void OnClick()
    {
        _heldItem = Replace(_heldItem);
    }

    private void Update()
    {
        var item = observedItem;
        var baseItem = item != null ? item.baseItem : null;
        if (icon != null)
        {
            icon.spriteName = baseItem != null ? baseItem.iconName : null;
            icon.enabled = baseItem != null;
        }
        if (label != null)
        {
            label.text = baseItem != null ? baseItem.name : "";
        }
    }
}
