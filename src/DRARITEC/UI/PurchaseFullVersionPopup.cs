using System;
using DRARITEC.Bears.InApp;

namespace DRARITEC.UI
{
    /// <summary>
    /// Offers the full version ("AllInApps"). It stays open while the purchase runs:
    /// InAppPurchaseManager hides it once the parental gate is passed.
    /// </summary>
    public class PurchaseFullVersionPopup : Popup
    {
        public event Action OnCanceledPurchase;

        [Dependency]
        public InAppPurchaseManager InAppManager { private get; set; }

        public void Buy()
        {
            InAppManager.Purchase(InAppPurchaseManager.AllInApps);
        }

        public void Restore()
        {
            InAppManager.RestorePurchases();
        }

        public void Cancel()
        {
            var handler = OnCanceledPurchase;
            if (handler != null) handler();
            base.Close();
        }

        public override void Close()
        {
            Cancel();
        }
    }
}
