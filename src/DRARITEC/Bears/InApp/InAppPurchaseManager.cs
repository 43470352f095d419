/*
 * Bridges the game's purchase names to store products and runs the purchase flow around the
 * IAPManager singleton. A CSV resource maps each purchase object name to a store id; lookups go
 * from name to id to product. Results come back from the store as events that refresh the cached
 * product list and raise OnPurchaseSuccess or OnRestorePurchaseFinished. A store request for
 * parental control opens a gate popup whose answer continues or cancels the queued transaction.
 * Unlock checks combine store state with promocode unlocks, and the object survives scene loads.
 */
using DRARITEC.IAP;
using DRARITEC.Statistics;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using DRARITEC.UI;
using UnityDI;
using System;
using System.Collections;
using System.Collections.Generic;
using DRARITEC.Unity.DebugUtils;
using Newtonsoft.Json;
using System.IO;
using System.Linq;
using System.Xml.Schema;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace DRARITEC.Bears.InApp
{
    public class InAppPurchaseManager : SceneObject
    {
        public event Action<string[]> OnPurchaseSuccess;
        public event Action<bool> OnRestorePurchaseFinished;

        public const string AllInApps = "AllInApps";

        private readonly string InAppInfo = "Config/Generated/InAppInfo.csv";

        [Dependency]
        public UIController UiController { private get; set; }

        [Dependency]
        public StatsCollector Stats { private get; set; }

        [Dependency]
        public PromocodesContentProvider PromocodesContentProvider { private get; set; }

        [SerializeField]
        private GameObject _parentControlPrefab;

        /// <summary>
        /// CSV rows in file order; name lookups take the first matching row, while one store id may
        /// appear on several rows.
        /// </summary>
        private InAppInfo[] _inAppInfos;
        /// <summary>
        /// Snapshot of the store's products, replaced on each UpdateProducts call.
        /// </summary>
        private IProduct[] _products;

        public IProduct CurrentProduct { get; set; }


        public override void Awake()
        {
            base.Awake();
            DontDestroyOnLoad(gameObject);
        }

        public bool Inited
        {
            get { return IAPManager.Instance.Inited; }
        }

        public bool PurchaseInProgress
        {
            get { return IAPManager.Instance.PurchaseInProgress; }
        }

        /// <summary>
        /// Set when the store asks for the parental gate; cleared by any OnPurchaseSuccess raise,
        /// including the null ones for cancel and failure, while this component is enabled.
        /// </summary>
        public bool InAppPurchaseInProgress { get; private set; }

        /// <summary>
        /// Can run again from InitFailed after 10 seconds; each purchase, restore and gate handler
        /// is removed just before it is added, so a retry still holds each one once.
        /// </summary>
        public void Init()
        {
            // On a retry the CSV is read again and the table replaced.
            LoadInApp();

            Debug.Log("Init IAPManager");
            // These two are added without a prior removal because whichever of them fires removes
            // both.
            IAPManager.Instance.InitSucceeded += InitSucceeded;
            IAPManager.Instance.InitFailed += InitFailed;
            IAPManager.Instance.PurchaseSucceeded -= PurchaseSucceeded;
            IAPManager.Instance.PurchaseSucceeded += PurchaseSucceeded;
            IAPManager.Instance.PurchaseCanceled -= PurchaseCanceled;
            IAPManager.Instance.PurchaseCanceled += PurchaseCanceled;
            IAPManager.Instance.PurchaseFailed -= PurchaseFailed;
            IAPManager.Instance.PurchaseFailed += PurchaseFailed;
            IAPManager.Instance.RestoreSucceeded -= RestoreSucceeded;
            IAPManager.Instance.RestoreSucceeded += RestoreSucceeded;
            IAPManager.Instance.RestoreFailed -= RestoreFailed;
            IAPManager.Instance.RestoreFailed += RestoreFailed;
            IAPManager.Instance.NeedParentalControl -= OnNeedParentalControl;
            IAPManager.Instance.NeedParentalControl += OnNeedParentalControl;

            var projectId = "6";

            IAPManager.Instance.Init(projectId, new DefaultTimeProvider(),
                new ProductInfo("com.fenbemex.bebebearsfree.getall", ProductType.NonConsumable),
                new ProductInfo("com.fenbemex.bebebearsfree.allminigame", ProductType.NonConsumable),
                new ProductInfo("com.fenbemex.bebebearsfree.foxy", ProductType.NonConsumable),
                new ProductInfo("com.fenbemex.bebebearsfree.tucha", ProductType.NonConsumable)
                );


            // Takes whatever products the store holds now; InitSucceeded refreshes again once the
            // store is ready.
            UpdateProducts();
        }

        public IProduct GetProductByPurchaseName(string purchaseName)
        {
            // Returns null when the name has no CSV row or the store has no product with that id;
            // this reads the cached array without refreshing it.
            string id = GetPurchaseIdendificator(purchaseName);

            if (id != null)
            {
                return _products.FirstOrDefault(p => p.Id == id);
            }
            return null;
        }

        public bool IsPurchased(string purchaseName)
        {
            // Checks go from widest to narrowest: full unlock, all-content promocode, a promocode
            // for this name, then the store. IsEverythingUnlocked also refreshes _products, so the
            // lookup below sees current store state.
            if (IsEverythingUnlocked() || PromocodesContentProvider.IsAllContentUnlockedByPromocodes())
            {
                return true;
            }

            if (PromocodesContentProvider.IsAlreadyUnlockedByPromocode(purchaseName))
            {
                return true;
            }

            string idendificator = GetPurchaseIdendificator(purchaseName);
            // A name with no CSV row counts as free, so content missing from the table is never
            // locked.
            if (string.IsNullOrEmpty(idendificator))
            {
                return true;
            }
            var product = _products.FirstOrDefault(p => p.Id == idendificator);
            if (product != null)
            {
                return product.IsPurchased;
            }
            // A known id that the store did not return counts as not purchased.
            return false;
        }

        public bool IsEverythingUnlocked()
        {
            UpdateProducts();

            var fullVersion = _products.FirstOrDefault(p => p.Id == GetPurchaseIdendificator(AllInApps));
            if (fullVersion != null && fullVersion.IsPurchased)
            {
                return true;
            }

            if (PromocodesContentProvider.IsAllContentUnlockedByPromocodes())
            {
                return true;
            }

            // Collects each unpurchased product other than the full version. Example: with the
            // full version and one other product unpurchased, the result is true only if a
            // promocode covers that product's purchase object.
            var productList = _products.Where(p => (fullVersion == null || p.Id != fullVersion.Id) && !p.IsPurchased).ToList();

            foreach (var product in productList)
            {
                // Products with no CSV row cannot block the result, and an empty list returns
                // true.
                var inAppInfo = _inAppInfos.FirstOrDefault(inap => inap.PurchaseIdendificator == product.Id);

                if (inAppInfo != null && !PromocodesContentProvider.IsAlreadyUnlockedByPromocode(inAppInfo.PurchaseObj))
                {
                    return false;
                }
            }

            return true;
        }

        public void Purchase(string purchaseName)
        {
            Purchase(GetProductByPurchaseName(purchaseName));
        }

        public void Purchase(IProduct product)
        {
            // The purchase runs as a coroutine on this object, so it stops if the object is
            // deactivated or destroyed before the half-second wait ends.
            StartCoroutine(Purchaseing(product));
        }

        public void RestorePurchases()
        {
            IAPManager.Instance.RestorePurchases();
        }

        public bool HasInternetConnection()
        {
            // LAN or carrier data both count as online; any other reachability value counts as
            // offline.
            return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork;
        }

        public void OnDestroy()
        {
            // Removes the purchase, restore and gate handlers only when the store reports it is
            // initialised; the init handlers remove themselves when either fires.
            if (Inited)
            {
                IAPManager.Instance.PurchaseSucceeded -= PurchaseSucceeded;
                IAPManager.Instance.PurchaseCanceled -= PurchaseCanceled;
                IAPManager.Instance.PurchaseFailed -= PurchaseFailed;
                IAPManager.Instance.RestoreSucceeded -= RestoreSucceeded;
                IAPManager.Instance.RestoreFailed -= RestoreFailed;
                IAPManager.Instance.NeedParentalControl -= OnNeedParentalControl;
            }
        }

        private void LoadInApp()
        {
            object txt = Resources.Load(InAppInfo);
            TextAsset tf = txt as TextAsset;
            var textreader = new StringReader(tf.text);
            string line;
            using (textreader)
            {
                // The first line is a header and is discarded.
                line = textreader.ReadLine();
                List<InAppInfo> infos = new List<InAppInfo>();
                while ((line = textreader.ReadLine()) != null)
                {
                    // Each row needs at least two ';'-separated fields, purchase object name then
                    // store product id; extra fields are ignored.
                    string[] values = line.Split(';');
                    infos.Add(new InAppInfo{ PurchaseObj = values[0], PurchaseIdendificator = values[1] });
                }
                _inAppInfos = infos.ToArray();
            }
        }

        private string GetPurchaseIdendificator(string purchaseObj)
        {
            var inApp = _inAppInfos.FirstOrDefault(inApp1 => inApp1.PurchaseObj == purchaseObj);
            if (inApp != null)
            {
                return inApp.PurchaseIdendificator;
            }
            return null;
        }

        void OnEnable()
        {
            // Subscribing here keeps OnPurchaseSuccess non-null while enabled, so every raise
            // below reaches FinishInAppPurchase and clears InAppPurchaseInProgress.
            OnPurchaseSuccess += FinishInAppPurchase;
        }

        void OnDisable()
        {
            OnPurchaseSuccess -= FinishInAppPurchase;
        }

        private void FinishInAppPurchase(string[] product)
        {
            InAppPurchaseInProgress = false;
        }

        private void InitSucceeded()
        {
            Debug.Log("Init IAPManager Succeeded");

            IAPManager.Instance.InitSucceeded -= InitSucceeded;
            IAPManager.Instance.InitFailed -= InitFailed;

            UpdateProducts();
        }

        private void InitFailed()
        {
            Debug.LogError("Init IAPManager Failed");

            IAPManager.Instance.InitSucceeded -= InitSucceeded;
            IAPManager.Instance.InitFailed -= InitFailed;

            // Calls Init again by name after 10 seconds, which re-adds the two init handlers just
            // removed.
            Invoke("Init", 10);
        }

        private void PurchaseSucceeded(IProduct product)
        {
            Debug.Log("Purchase succeeded: " + product);

            Stats.SuccessPurchase(product);

            UpdateProducts();

            StartCoroutine(UiController.HideFader());


            if (OnPurchaseSuccess != null)
            {
                // Maps the store id back to every purchase object name that shares it, so a
                // listener can match by scene name.
                string[] products = _inAppInfos.Where(inApp => inApp.PurchaseIdendificator == product.Id).Select(p => p.PurchaseObj).ToArray();
                OnPurchaseSuccess(products);
            }
        }

        private void PurchaseCanceled(IProduct product)
        {
            Debug.Log("Purchase cancel. Product: " + product.Id);

            Stats.DenyPurchase(product);

            StartCoroutine(UiController.HideFader());


            if (OnPurchaseSuccess != null)
            {
                // Null means no product was unlocked; the raise still clears
                // InAppPurchaseInProgress.
                OnPurchaseSuccess(null);
            }
        }

        private void PurchaseFailed(IProduct product)
        {
            Debug.Log("Purchase failed. Product: " + product.Id);

            Stats.DenyPurchase(product);

            // Before the game is loaded only the stat is recorded; no fader, message or event
            // follows, so InAppPurchaseInProgress keeps its value.
            if (UiController.GameIsLoaded)
            {
                StartCoroutine(UiController.HideFader());
                UiController.ShowMessage(Localization.Get("ERROR"), Localization.Get("PURCHASE_FAILED"),
                             MessagePopup.MessagePopupButtonEnum.CloseButton);
                if (OnPurchaseSuccess != null)
                {
                    OnPurchaseSuccess(null);
                }
            }

         
        }

        private void RestoreSucceeded()
        {
            Debug.Log("Restore finished successfully");

            // Both restore outcomes refresh the product cache before telling listeners.
            UpdateProducts();

            if (OnRestorePurchaseFinished != null)
            {
                OnRestorePurchaseFinished(true);
            }
        }

        private void RestoreFailed()
        {
            Debug.Log("Restore failed");

            UpdateProducts();

            if (OnRestorePurchaseFinished != null)
            {
                OnRestorePurchaseFinished(false);
            }
        }

        private void UpdateProducts()
        {
            _products = IAPManager.Instance.GetProducts().ToArray();
        }

        private IEnumerator Purchaseing(IProduct product)
        {

            // An unknown purchase name arrives here as null and ends the coroutine with no stat or
            // fader.
            if (product == null)
            {
                yield break;
            }

            Debug.Log("Purchasing: " + product.Id);

            Stats.StartPurchase(product);
            StartCoroutine(UiController.ShowFader(1));
            // The fader runs for half a second before the store purchase is launched.
            yield return new WaitForSeconds(0.5f);
            IAPManager.Instance.LaunchPurchase(product);
        }

        private void OnNeedParentalControl(bool promoIap)
        {
            InAppPurchaseInProgress = true;
            StartCoroutine(OpenParentalControl());
        }

        private IEnumerator OpenParentalControl()
        {
            // Polls once per frame until the game is loaded, since the popup and messages go
            // through the UI controller.
            while (!UiController.GameIsLoaded)
            {
                yield return null;
            }

            if (!HasInternetConnection())
            {
                UiController.ShowMessage(
                    Localization.Get("MESSAGE_TITLE_NO_INTERNET"),
                    Localization.Get("MESSAGE_NO_INTERNET"),
                    MessagePopup.MessagePopupButtonEnum.CloseButton);
                // Each early exit cancels the pending transaction and raises a null result, which
                // resets InAppPurchaseInProgress.
                IAPManager.Instance.CancelTransaction();

                if (OnPurchaseSuccess != null)
                {
                    OnPurchaseSuccess.Invoke(null);
                }

                yield break;
            }

            if (!Inited)
            {
                Debug.Log("InAppManager is not inited");
                UiController.ShowMessage(
               Localization.Get("ERROR"),
               Localization.Get("PURCHASE_FAILED"),
               MessagePopup.MessagePopupButtonEnum.CloseButton);
                IAPManager.Instance.CancelTransaction();

                if (OnPurchaseSuccess != null)
                {
                    OnPurchaseSuccess.Invoke(null);
                }
                yield break;
            }

            var currentPopup = UiController.CurrentPopup as ParentControlPopup;
            // A gate that is already open is closed first, so a repeated request leaves one popup.
            if (currentPopup != null)
            {
                UiController.HideCurrentPopup();
            }

            ParentControlPopup parentControlPopup = (ParentControlPopup)UiController.ShowPopup(_parentControlPrefab);
            parentControlPopup.Done += OnParentalControlClosed;
        }

        private void OnParentalControlClosed(ParentControlPopup parentControlPopup, bool success)
        {
            // Unsubscribes first, so a popup that raises Done again cannot continue or cancel the
            // transaction twice.
            parentControlPopup.Done -= OnParentalControlClosed;
            UiController.HideCurrentPopup();

            if (success)
            {
                Debug.Log("Continuing queued purchases");
                UiController.HidePurchaseFullVersionPopup();
                StartCoroutine(UiController.ShowFader(1));
                // The store result then arrives through PurchaseSucceeded, PurchaseCanceled or
                // PurchaseFailed, whose handlers hide the fader again (PurchaseFailed only once
                // the game is loaded).
                IAPManager.Instance.ContinueTransaction();
            }
            else
            {
                Debug.Log("Cancelling queued purchases");
                IAPManager.Instance.CancelTransaction();

                StartCoroutine(UiController.HideFader());

                if (OnPurchaseSuccess != null)
                {
                    OnPurchaseSuccess(null);
                }
            }
        }
    }
}
