using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Audio;
using DRARITEC.Bears.InApp;
using DRARITEC.Market;
using DRARITEC.UserInput;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.UI
{
    /// <summary>
    /// The interface that lives across scenes: scene changes behind the fader, the back button out
    /// of a minigame, and the popups, which are instantiated under this object.
    /// </summary>
    public class UIController : SceneObject
    {
        private const string MapScene = "Map";

        [SerializeField]
        private Camera _uiCamera;

        [SerializeField]
        private GameObject _backButton;

        [SerializeField]
        private UIWidget _fader;

        [SerializeField]
        private float _fadeDuration = 0.3f;

        [SerializeField]
        private GameObject _messagePopupPrefab;

        [SerializeField]
        private GameObject _parentControlPopupPrefab;

        [SerializeField]
        private GameObject _purchasePopupPrefab;

        [SerializeField]
        private GameObject _purchaseFullVersionPopupPrefab;


        private float _faderAlpha;

        public event Action OnGoBack;
        public event Action<Playlist> OnPlaylistSwitched;

        [Dependency]
        public IInputController InputController { get; set; }

        [Dependency]
        public MarketController MarketController { private get; set; }

        public bool IsMapDisabled { get; private set; }

        /// <summary>
        /// False until a scene has been loaded, and again while GotoScene changes the scene.
        /// </summary>
        public bool GameIsLoaded { get; private set; }

        public Popup CurrentPopup { get; private set; }

        /// <summary>
        /// True while a touch is held on the back button.
        /// </summary>
        public bool IsGoBackButtonPressed
        {
            get { return InputController.Touches.Any(t => HitsAt(t.Position).Contains(_backButton.transform)); }
        }

        public override void Awake()
        {
            base.Awake();
            DontDestroyOnLoad(gameObject);
            _faderAlpha = _fader.color.a;
            _backButton.GetComponent<UIButton>().onClick.Add(new EventDelegate(GoBack));
            MarketController.NeedParentalControl += ShowMarketParentalControl;
        }

        /// <summary>
        /// The first scene holds this controller; the game goes on to the map from it.
        /// </summary>
        public void Start()
        {
            GoToMap();
        }

        public void Update()
        {
            var color = _fader.color;
            if (color.a == _faderAlpha)
            {
                return;
            }

            color.a = Mathf.MoveTowards(color.a, _faderAlpha, Time.deltaTime / _fadeDuration);
            _fader.color = color;
            if (color.a == 0)
            {
                _fader.gameObject.SetActive(false);
            }
        }

        public void OnLevelWasLoaded(int level)
        {
            GameIsLoaded = true;
            StartCoroutine(HideFader());
        }

        public void DisableMap()
        {
            IsMapDisabled = true;
        }

        public void EnableMap()
        {
            IsMapDisabled = false;
        }

        /// <summary>
        /// True when an NGUI button's collider lies under the screen point.
        /// </summary>
        public bool IsClickButton(Vector2 screenPos)
        {
            return HitsAt(screenPos).Any(t => t.GetComponent<UIButton>() != null);
        }

        public void ShowBackButton()
        {
            _backButton.SetActive(true);
        }

        public void HideBackButton()
        {
            _backButton.SetActive(false);
        }

        /// <summary>
        /// The back button's click: tells the minigame it is left, then returns to the map.
        /// </summary>
        public void GoBack()
        {
            var handler = OnGoBack;
            if (handler != null) handler();
            GoToMap();
        }

        public void GotoScene(string scene, Playlist playlist)
        {
            StartCoroutine(ChangeScene(scene, playlist));
        }

        public void GoToMap()
        {
            GotoScene(MapScene, Playlist.Default);
        }

        /// <summary>
        /// Fades the screen to the given alpha; the returned coroutine ends when the fader gets
        /// there, or to a later target set by ShowFader or HideFader.
        /// </summary>
        public IEnumerator ShowFader(float alpha)
        {
            _fader.gameObject.SetActive(true);
            _faderAlpha = alpha;
            while (_fader.color.a != _faderAlpha)
            {
                yield return null;
            }
        }

        public IEnumerator HideFader()
        {
            _faderAlpha = 0;
            while (_fader.color.a != _faderAlpha)
            {
                yield return null;
            }
        }

        public Popup ShowPopup(GameObject prefab)
        {
            CurrentPopup = NGUITools.AddChild(gameObject, prefab).GetComponent<Popup>();
            return CurrentPopup;
        }

        public void HideCurrentPopup()
        {
            if (CurrentPopup != null)
            {
                Destroy(CurrentPopup.gameObject);
                CurrentPopup = null;
            }
        }

        public ParentControlPopup ShowParentalControlPopup()
        {
            return (ParentControlPopup)ShowPopup(_parentControlPopupPrefab);
        }

        /// <summary>
        /// The market opens only once its parental gate is passed.
        /// </summary>
        private void ShowMarketParentalControl()
        {
            ShowParentalControlPopup().Done += MarketParentalControlDone;
        }

        private void MarketParentalControlDone(ParentControlPopup sender, bool passed)
        {
            sender.Done -= MarketParentalControlDone;
            HideCurrentPopup();
            if (passed)
            {
                MarketController.OnParentalControlPassed();
            }
        }

        /// <summary>
        /// "AllInApps" is offered by the full-version popup, any other name by PurchasePopup.
        /// </summary>
        public void ShowPurchasePopup(string purchaseName)
        {
            if (purchaseName == InAppPurchaseManager.AllInApps)
            {
                ShowPopup(_purchaseFullVersionPopupPrefab);
            }
            else
            {
                ((PurchasePopup)ShowPopup(_purchasePopupPrefab)).SetPurchase(purchaseName);
            }
        }

        public void HidePurchaseFullVersionPopup()
        {
            var popup = FindObjectOfType<PurchaseFullVersionPopup>();
            if (popup != null)
            {
                Destroy(popup.gameObject);
            }
        }

        public void ShowMessage(string title, string text, MessagePopup.MessagePopupButtonEnum button)
        {
            ((MessagePopup)ShowPopup(_messagePopupPrefab)).SetMessage(title, text, button);
        }

        private IEnumerator ChangeScene(string scene, Playlist playlist)
        {
            GameIsLoaded = false;
            HideBackButton();
            yield return StartCoroutine(ShowFader(1));

            var handler = OnPlaylistSwitched;
            if (handler != null) handler(playlist);

            Application.LoadLevel(scene);
        }

        /// <summary>
        /// The objects whose colliders the UI camera's ray through the screen point hits.
        /// </summary>
        private IEnumerable<Transform> HitsAt(Vector2 screenPos)
        {
            return Physics.RaycastAll(_uiCamera.ScreenPointToRay(screenPos)).Select(h => h.transform);
        }
    }
}
