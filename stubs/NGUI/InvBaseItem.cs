// Stand-in for NGUI's example InvBaseItem: an item kind of an InvDatabase.
using System;

[Serializable]
public class InvBaseItem
{
    public enum Slot
    {
        None,
        Weapon,
        Shield,
        Body,
        Shoulders,
        Bracers,
        Boots,
        Trinket,
        _LastDoNotUse,
    }

    /// <summary>Id within its database; the full id is (databaseID &lt;&lt; 16) | id16.</summary>
    public int id16;
    public string name;
    public Slot slot = Slot.None;
    public int minItemLevel = 1;
    public int maxItemLevel = 50;
    public string iconName;
}
