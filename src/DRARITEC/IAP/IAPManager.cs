using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DRARITEC.IAP
{
    /// <summary>
    /// The game's wrapper around the app store. A launched purchase is held until the parental
    /// gate answers: ContinueTransaction sends it to the store, CancelTransaction drops it without
    /// raising any event, since the caller reports the cancel itself.
    /// </summary>
    public class IAPManager : MonoBehaviour
    {
        private static IAPManager _instance;

        private readonly List<Product> _products = new List<Product>();
        private ITimeProvider _timeProvider;
        private Product _heldProduct;

        public event Action InitSucceeded;
        public event Action InitFailed;
        public event Action RestoreSucceeded;
        public event Action RestoreFailed;
        public event Action<IProduct> PurchaseSucceeded;
        public event Action<IProduct> PurchaseCanceled;
        public event Action<IProduct> PurchaseFailed;

        /// <summary>
        /// Raised when a purchase is launched; the argument is true only for a purchase started
        /// from the store's own page, which this game never does.
        /// </summary>
        public event Action<bool> NeedParentalControl;

        /// <summary>
        /// Lives on its own object across scenes; made again on first use after it is destroyed.
        /// </summary>
        public static IAPManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("IAPManager");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<IAPManager>();
                }
                return _instance;
            }
        }

        public bool Inited { get; private set; }

        /// <summary>
        /// True from LaunchPurchase until the transaction is cancelled or the store answers.
        /// </summary>
        public bool PurchaseInProgress { get; private set; }

        /// <summary>
        /// Registers the products with the store. Calling it again starts over with new products.
        /// </summary>
        public void Init(string projectId, ITimeProvider timeProvider, params ProductInfo[] products)
        {
            Debug.Log("IAPManager init, project " + projectId);

            _timeProvider = timeProvider;
            Inited = false;
            _heldProduct = null;
            PurchaseInProgress = false;

            _products.Clear();
            foreach (var info in products)
            {
                _products.Add(new Product(info.Id, info.Type));
            }

            AppStore.Init(_products.Select(p => p.Id).ToArray(), OnStoreInited);
        }

        public IEnumerable<IProduct> GetProducts()
        {
            return _products.ToArray();
        }

        public void LaunchPurchase(IProduct product)
        {
            _heldProduct = _products.First(p => p.Id == product.Id);
            PurchaseInProgress = true;
            Debug.Log("Purchase launched at " + _timeProvider.Now + ": " + _heldProduct);

            var handler = NeedParentalControl;
            if (handler != null)
            {
                handler(false);
            }
        }

        public void ContinueTransaction()
        {
            var product = _heldProduct;
            _heldProduct = null;
            AppStore.Purchase(product.Id, paid => OnStorePurchased(product, paid));
        }

        public void CancelTransaction()
        {
            _heldProduct = null;
            PurchaseInProgress = false;
        }

        public void RestorePurchases()
        {
            AppStore.Restore(OnStoreRestored);
        }

        private void OnStoreInited(bool success)
        {
            Inited = success;

            var handler = success ? InitSucceeded : InitFailed;
            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// An unpaid purchase ends as failed.
        /// </summary>
        private void OnStorePurchased(Product product, bool paid)
        {
            PurchaseInProgress = false;
            product.IsPurchased |= paid;

            var handler = paid ? PurchaseSucceeded : PurchaseFailed;
            if (handler != null)
            {
                handler(product);
            }
        }

        private void OnStoreRestored(bool success, string[] ownedIds)
        {
            foreach (var product in _products.Where(p => ownedIds.Contains(p.Id)))
            {
                product.IsPurchased = true;
            }

            var handler = success ? RestoreSucceeded : RestoreFailed;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
