using System;
using DRARITEC.Bears.InApp;
using UnityEngine;

namespace DRARITEC.UI
{
    /// <summary>
    /// Offers the in-app purchase of one purchase name. Buying hands the purchase to
    /// InAppPurchaseManager and closes the popup; its result comes through OnPurchaseSuccess.
    /// </summary>
    public class PurchasePopup : Popup
    {
        [SerializeField]
        private UISprite _itemSprite;

        private string _purchaseName;

        public event Action OnCanceledPurchase;

        [Dependency]
        public InAppPurchaseManager InAppManager { private get; set; }

        public void SetPurchase(string purchaseName)
        {
            _purchaseName = purchaseName;
            _itemSprite.spriteName = purchaseName;
        }

        public void Buy()
        {
            InAppManager.Purchase(_purchaseName);
            base.Close();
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
