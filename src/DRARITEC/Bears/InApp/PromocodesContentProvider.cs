using System;
using System.Linq;
using UnityEngine;

namespace DRARITEC.Bears.InApp
{
    /// <summary>
    /// Answers which purchase names promo codes have unlocked. The names are kept in PlayerPrefs
    /// as one ';'-separated string; "AllInApps" among them unlocks everything.
    /// </summary>
    public class PromocodesContentProvider : MonoBehaviour
    {
        private const string UnlockedKey = "promocodes_unlocked";

        public bool IsAlreadyUnlockedByPromocode(string name)
        {
            return PlayerPrefs.GetString(UnlockedKey)
                .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Contains(name);
        }

        public bool IsAllContentUnlockedByPromocodes()
        {
            return IsAlreadyUnlockedByPromocode(InAppPurchaseManager.AllInApps);
        }
    }
}
