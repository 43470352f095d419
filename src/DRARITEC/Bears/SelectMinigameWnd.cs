/*
 * Shows the minigame picker. Start fills a scroll grid with one item per minigame from the
 * LevelLoader, and each item shows an opened or locked look by purchase state. Select opens a
 * purchased minigame or asks the player to buy it, and a successful purchase switches the matching
 * items to opened. Open and Close play the panel tweens in opposite directions and raise Opening
 * and Closing, which other scripts listen to.
 */
namespace DRARITEC.Bears
{
    using System;
    using System.Linq;
    using Audio;
    using DRARITEC.Bears.InApp;
    using DRARITEC.Statistics;
    using DRARITEC.UI;
    using DRARITEC.Unity.Extensions;
    using UnityDI.SceneObjectBinding;
    using UnityEngine;

    public class SelectMinigameWnd : SceneObject
    {
        private LevelLoader _levelLoader;

        [SerializeField]
        protected string ConfigFileName;

        [Dependency]
        public InAppPurchaseManager InAppManager { private get; set; }

        [SerializeField]
        private UIGrid _uiGrid;

        [SerializeField]
        private UIDragScrollView _scrollViewItem;

        [SerializeField]
        private UITweener _uiTweenPanelPosition;

        [SerializeField]
        private UITweener _uiTweenFaderAlpha;

        [SerializeField]
        private UITweener _uiTweenSelectLevel;

        [Dependency]
        public UIController UiController { private get; set; }

        private bool _isSelected;

        public event Action Selected;

        public event Action<SelectMinigameWnd> Opening;

        public event Action<SelectMinigameWnd> Closing;

        protected void LoadItems()
        {
            // The minigame list is loaded only if the LevelLoader has none yet.
            if (_levelLoader.MinigameItems == null)
            {
                _levelLoader.LoadMinigames();
            }

            foreach (var mi in _levelLoader.MinigameItems)
            {
                // Each item is cloned from the template _scrollViewItem and switched on after
                // cloning.
                var newItem = Instantiate(_scrollViewItem);

                var stat = newItem.GetComponent<ButtonStatEvent>();
                if (stat != null)
                {
                    stat.ButtonName = mi.Name;
                }

                newItem.gameObject.SetActive(true);
                newItem.transform.SetParent(_uiGrid.transform);
                // The scale is reset after reparenting so the item uses the grid's scale.
                newItem.transform.localScale = Vector3.one;

                // The object name is the minigame name, which later serves both as the purchase id
                // and as the key that UnlockPlactic matches.
                newItem.name = mi.Name;

                var opened = newItem.gameObject.FindChild("Opened");
                var locked = newItem.gameObject.FindChild("Locked");

                var openedSprite = opened.FindChild("Sprite").GetComponent<UISprite>();
                var openedShadow = opened.FindChild("Shadow").GetComponent<UISprite>();

                var lockedSprite = locked.FindChild("Sprite").GetComponent<UISprite>();
                var lockedShadow = locked.FindChild("Shadow").GetComponent<UISprite>();

                openedSprite.spriteName = mi.SpriteName;
                openedShadow.spriteName = mi.ShadowSpriteName;

                lockedSprite.spriteName = mi.SpriteName;
                lockedShadow.spriteName = mi.ShadowSpriteName;

                var isPurchased = InAppManager.IsPurchased(newItem.name);

                // Exactly one of the Opened and Locked children is shown, following purchase
                // state.
                opened.gameObject.SetActive(isPurchased);
                locked.gameObject.SetActive(!isPurchased);
            }
        }

        public void Start()
        {
            // _levelLoader must be found before LoadItems, which reads it.
            _levelLoader = GetComponentInParent<LevelLoader>();

            LoadItems();

            _uiGrid.Reposition();
            _uiGrid.GetComponentInParent<UIScrollView>().RestrictWithinBounds(false);

            InAppManager.OnPurchaseSuccess += OnPurchaseSuccess;
        }

        public void Select(string s)
        {
            // Taps within 0.2 seconds of an accepted selection are ignored.
            if (_isSelected)
            {
                return;
            }

            // Selected fires for every accepted tap, whether or not the minigame is bought.
            OnSelected();

            if (InAppManager.IsPurchased(s))
            {
                Close();
                _levelLoader.ShowMinigame(s);
            }
            else
            {
                UiController.ShowPurchasePopup(s);
            }

            Sound.ShapTap.Play();

            // StartCoroutine runs Clicked up to its first yield at once, so _isSelected is already
            // true when Select returns.
            StartCoroutine(Clicked());
        }

        private System.Collections.IEnumerator Clicked()
        {
            _isSelected = true;
            yield return new WaitForSeconds(0.2f);
            _isSelected = false;
        }

        private void OnPurchaseSuccess(string[] obj)
        {
            StartCoroutine(UiController.HideFader());
            if (obj != null)
            {
                StartCoroutine(UnlockPlactic(obj));
            }
        }

        private System.Collections.IEnumerator UnlockPlactic(string[] obj)
        {
            var allUnlock = InAppManager.IsEverythingUnlocked();
            foreach (Transform child in _uiGrid.transform)
            {
                // Items named in the purchase, or all items when everything is unlocked, switch to
                // their opened look, one item per frame.
                if (obj.Contains(child.name) || allUnlock)
                {
                    GameObject opened = child.gameObject.FindChild("Opened");
                    opened.SetActive(true);

                    GameObject locked = child.gameObject.FindChild("Locked");
                    locked.SetActive(false);
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        public void Open()
        {
            OnOpening();

            _uiTweenPanelPosition.PlayForward();
            _uiTweenFaderAlpha.PlayForward();
            UiController.HideBackButton();

            // The select-level tween runs opposite to the panel: backward when the panel opens and
            // forward when it closes.
            _uiTweenSelectLevel.PlayReverse();
            Sound.PopupShow.Play();
        }

        public void Close()
        {
            OnClosing();

            _uiTweenPanelPosition.PlayReverse();
            _uiTweenFaderAlpha.PlayReverse();
            UiController.ShowBackButton();

            _uiTweenSelectLevel.PlayForward();
            Sound.PopupHide.Play();
        }

        private void OnSelected()
        {
            // The handler is copied first so a listener removed between the check and the call
            // cannot make it null.
            var handler = Selected;
            if (handler != null)
            {
                handler();
            }
        }

        private void OnOpening()
        {
            var handler = Opening;
            if (handler != null)
            {
                handler(this);
            }
        }

        private void OnClosing()
        {
            var handler = Closing;
            if (handler != null)
            {
                handler(this);
            }
        }

        public void OnDestroy()
        {
            InAppManager.OnPurchaseSuccess -= OnPurchaseSuccess;
        }
    }
}
