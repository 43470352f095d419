/*
 * Gates entry to a mini-game scene. Content unlocked by promo code, or already purchased, opens
 * the enter popup directly; otherwise a purchase popup is offered. The purchase success and cancel
 * handlers are attached only while a purchase popup is open, and they detach themselves on either
 * outcome. OnEnter reports true or false from the enter popup's play choice, or false on a cancel
 * or a null purchase result, while a successful purchase leads on to the enter popup. EntryName
 * must be set before the enter popup opens, because it is passed to SetEntry.
 */
using System;
using DRARITEC.Bears.InApp;
using UnityDI;
using UnityDI.SceneObjectBinding;
using DRARITEC.UI;
using UnityEngine;

namespace DRARITEC.Bears
{
    public class CheckEnterToMiniGame : SceneObject 
    {
        [SerializeField]
        private GameObject _prefabEnterMiniGamePopup;
        private EnterMiniGamePopup _enterMiniGamePopup;
        private PurchasePopup _purchasePopup;
        private PurchaseFullVersionPopup _purchaseFullVersionPopup;

        [Dependency]
        public PromocodesContentProvider PromocodesContentProvider { private get; set; }

        [Dependency]
        public UIController UiController { get; set; }

        [Dependency]
        public InAppPurchaseManager InAppManager { private get; set; }

        public string EntryName { get; set; }

        public event Action<bool> OnEnter;

        public void CheckEnter(string sceneName)
        {
			if (PromocodesContentProvider.IsAlreadyUnlockedByPromocode(sceneName) || PromocodesContentProvider.IsAllContentUnlockedByPromocodes())
            {
                Debug.LogFormat("check promo scene name: {0} ", sceneName);
                ShowCheckEnter();
            }
            else if (InAppManager.IsPurchased(sceneName))
            {
                ShowCheckEnter();
            }
			else if (!_purchasePopup && !InAppManager.PurchaseInProgress)
            {
                ShowPurchasePopup(sceneName);
            }
        }

        private void ShowCheckEnter()
        {
            // Only one enter popup exists at a time; a second CheckEnter while it is alive does
            // nothing.
            if (!_enterMiniGamePopup)
            {
                _enterMiniGamePopup = (EnterMiniGamePopup)UiController.ShowPopup(_prefabEnterMiniGamePopup);
                _enterMiniGamePopup.SetEntry(EntryName);
                _enterMiniGamePopup.OnPlay += OnPlay;
            }
        }

        private void ShowPurchasePopup(string sceneName)
        {
            UiController.ShowPurchasePopup(sceneName);
            // Handlers are attached only if UiController actually made a PurchasePopup the current
            // popup.
            if (UiController.CurrentPopup is PurchasePopup)
            {
                InAppManager.OnPurchaseSuccess += OnPurchaseSuccess;
                _purchasePopup = (PurchasePopup)UiController.CurrentPopup;
                _purchasePopup.OnCanceledPurchase += OnCanceledPurchase;

                // A full-version purchase popup found in the scene is also treated as a source of
                // cancellation.
                _purchaseFullVersionPopup = FindObjectOfType<PurchaseFullVersionPopup>();
                if (_purchaseFullVersionPopup != null)
                {
                    _purchaseFullVersionPopup.OnCanceledPurchase += OnCanceledPurchase;
                }
            }
        }

        private void OnPurchaseSuccess(string[] obj)
        {
            InAppManager.OnPurchaseSuccess -= OnPurchaseSuccess;
            
            // A null product list counts as failure and is reported as not entering.
            if (obj != null)
            {
                Invoke("ShowCheckEnter", 0); // trick because second popup not registering restore button
            }
            else
            {
                Enter(false);
            }
        }

        private void OnCanceledPurchase()
        {
            InAppManager.OnPurchaseSuccess -= OnPurchaseSuccess;
            
            if (!Equals(_purchasePopup, null))
            {
                _purchasePopup.OnCanceledPurchase -= OnCanceledPurchase;
            }

            if (!Equals(_purchaseFullVersionPopup, null))
            {
                _purchaseFullVersionPopup.OnCanceledPurchase -= OnCanceledPurchase;
            }
            
            Enter(false);
        }

        private void OnPlay(bool play)
        {
            _enterMiniGamePopup.OnPlay -= OnPlay;
            Enter(play);
        }

        private void Enter(bool play)
        {
            if (OnEnter != null)
                OnEnter(play);
        }
    }
}
