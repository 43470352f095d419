// Stand-in for NGUI's example InvEquipment: the items worn, one per slot.
using UnityEngine;

public class InvEquipment : MonoBehaviour
{
    private readonly InvGameItem[] _items = new InvGameItem[(int)InvBaseItem.Slot._LastDoNotUse];

    /// <summary>Puts the item into its base item's slot; answers the item it replaced.</summary>
    public InvGameItem Equip(InvGameItem item)
    {
        if (item == null)
        {
            return null;
        }
        var bi = item.baseItem;
        if (bi == null)
        {
            Debug.LogWarning("Can't resolve the item ID of " + item.baseItemID);
            return item;
        }
        return Replace(bi.slot, item);
    }

    /// <summary>
    /// Puts item (or nothing) into slot and answers the previous item. An item made for another
    /// slot, or any item for Slot.None, is refused: it is answered back.
    /// </summary>
    public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
    {
        var bi = item != null ? item.baseItem : null;
        if (slot == InvBaseItem.Slot.None || (bi != null && bi.slot != slot))
        {
            return item;
        }
        var previous = _items[(int)slot];
        _items[(int)slot] = item;
        return previous;
    }

    public InvGameItem GetItem(InvBaseItem.Slot slot)
    {
        return slot != InvBaseItem.Slot.None ? _items[(int)slot] : null;
    }
}
