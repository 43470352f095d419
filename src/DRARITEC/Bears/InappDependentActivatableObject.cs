/*
 * Shows a locked or an unlocked marker on a map object, depending on whether its parent GoToScene
 * can be entered. Both markers are built once from prefabs by SetMarker and refreshed when the
 * in-app manager reports a purchase covering this scene, a full unlock, or a successful restore.
 * Activation runs SetMarker before the base activation.
 */
using DRARITEC.Bears.InApp;
using UnityDI;
using UnityEngine;

namespace DRARITEC.Bears
{
    public class InappDependentActivatableObject : ActivatableObject
    {
        private GoToScene _gotoScene;

        [SerializeField]
        private GameObject _unlockedMarkerPrefab;

        [SerializeField]
        private GameObject _lockedMarkerPrefab;

        private GameObject _unlockedMarker;
        private GameObject _lockedMarker;

        [Dependency]
        public InAppPurchaseManager InAppManager { get; set; }
        public override void Awake()
        {
            base.Awake();
            _gotoScene = GetComponentInParent<GoToScene>();

            // InAppManager must be set by the time base.Awake returns; the manager survives scene
            // loads, so OnDestroy removes these handlers.
            InAppManager.OnPurchaseSuccess += PurchaseManagerOnPurchaseSuccess;
            InAppManager.OnRestorePurchaseFinished += OnRestorePurchaseFinished;
        }

        private void OnRestorePurchaseFinished(bool success)
        {
            if (success)
            {
                SetMarker();
            }
        }

        private void PurchaseManagerOnPurchaseSuccess(string[] obj)
        {
            if (InAppManager.IsEverythingUnlocked())
            {
                SetMarker();
                return;
            }

            // Null arrives for cancels and failures; several purchase object names can share one
            // store id, so any match with the parent scene name refreshes the markers.
            if (obj != null)
            {
                foreach (string purchaseObj in obj)
                {
                    if (purchaseObj == _gotoScene.SceneName)
                    {
                        SetMarker();
                    }
                }
            }
        }

        public bool IsLocked
        {
            get
            {
                if (_gotoScene == null)
                {
                    _gotoScene = GetComponentInParent<GoToScene>();
                }

                // An object with no GoToScene parent counts as locked.
                return _gotoScene == null ? true : !_gotoScene.CanGotoScene;
            }
        }

        private void SetMarker()
        {
            if (_unlockedMarker == null)
            {
                _unlockedMarker = Instantiate(_unlockedMarkerPrefab);
                _unlockedMarker.transform.SetParent(transform);
                _unlockedMarker.transform.localPosition = Vector3.zero;
                _unlockedMarker.transform.localScale = Vector3.one;
            }

            if (_lockedMarker == null)
            {
                _lockedMarker = Instantiate(_lockedMarkerPrefab);
                _lockedMarker.transform.SetParent(transform);
                _lockedMarker.transform.localPosition = Vector3.zero;
                _lockedMarker.transform.localScale = Vector3.one;
            }


            // Exactly one marker is shown, chosen by CanGotoScene, the same check GoToScene uses.
            var isUnlocked = _gotoScene.CanGotoScene;

            _unlockedMarker.gameObject.SetActive(isUnlocked);
            _lockedMarker.gameObject.SetActive(!isUnlocked);

            // When already active, calls base.Activate directly; the override would return early
            // on its _isActive check.
            if (_isActive)
            {
                base.Activate();
            }
        }

        public override void Activate()
        {
            // Repeat calls do nothing, so markers are set up once per activation.
            if (_isActive)
            {
                return;
            }

            if (_gotoScene == null)
            {
                _gotoScene = GetComponentInParent<GoToScene>();
            }

            SetMarker();
            base.Activate();
        }

        void OnDestroy()
        {
            InAppManager.OnPurchaseSuccess -= PurchaseManagerOnPurchaseSuccess;
            InAppManager.OnRestorePurchaseFinished -= OnRestorePurchaseFinished;
        }
    }
}
