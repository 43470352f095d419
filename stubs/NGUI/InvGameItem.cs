// Stand-in for NGUI's example InvGameItem: one item instance of a base item, with quality and level.
using System;

[Serializable]
public class InvGameItem
{
    public enum Quality
    {
        Broken,
        Cursed,
        Damaged,
        Worn,
        Sturdy,
        Polished,
        Improved,
        Crafted,
        Superior,
        Enchanted,
        Epic,
        Legendary,
        _LastDoNotUse,
    }

    private int mBaseItemID;
    private InvBaseItem mBaseItem;

    public Quality quality = Quality.Sturdy;
    public int itemLevel = 1;

    public InvGameItem(int id, InvBaseItem bi)
    {
        mBaseItemID = id;
        mBaseItem = bi;
    }

    public int baseItemID
    {
        get { return mBaseItemID; }
    }

    /// <summary>The base item given, else the one InvDatabase.FindByID finds for baseItemID.</summary>
    public InvBaseItem baseItem
    {
        get
        {
            if (mBaseItem == null)
            {
                mBaseItem = InvDatabase.FindByID(mBaseItemID);
            }
            return mBaseItem;
        }
    }
}
