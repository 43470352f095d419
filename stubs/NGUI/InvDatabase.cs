// Stand-in for NGUI's example InvDatabase: a scene object holding base items under a database id.
using System.Collections.Generic;
using UnityEngine;

public class InvDatabase : MonoBehaviour
{
    public int databaseID;
    public List<InvBaseItem> items = new List<InvBaseItem>();

    /// <summary>The active databases in the scene.</summary>
    public static InvDatabase[] list
    {
        get { return FindObjectsOfType<InvDatabase>(); }
    }

    /// <summary>The item whose full id is (databaseID &lt;&lt; 16) | id16, or null.</summary>
    public static InvBaseItem FindByID(int id32)
    {
        int dbID = id32 >> 16;
        int id16 = id32 & 0xFFFF;
        foreach (var db in list)
        {
            if (db.databaseID == dbID)
            {
                foreach (var item in db.items)
                {
                    if (item.id16 == id16)
                    {
                        return item;
                    }
                }
            }
        }
        return null;
    }
}
