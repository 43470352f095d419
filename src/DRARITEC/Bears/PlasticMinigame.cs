/*
 * Runs the plastic shaping minigame. Start stacks the shape textures in a random order and listens
 * to the select-shape window, so the masses take no collider input while it is open. Done runs
 * once and freezes the masses, fires OnShapeComplete, sets the completed form's shadow and opens
 * the detail slots. When enough details are accepted, HideDetailsPanel slides the panel out and
 * only then calls the base Done.
 */
namespace DRARITEC.Bears
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Audio;
    using Generic.Monads;
    using UnityEngine;

    public class PlasticMinigame : MinigameBase
    {
        [SerializeField]
        private List<EventDelegate> OnShapeComplete;
        [SerializeField]
        private UITexture[] _textures;
        [SerializeField]
        private UITexture[] _textureShadows;
        [SerializeField]
        private PlaceHolder[] _detailSlots;
        [SerializeField]
        private GameObject _detailsPanel;
        [SerializeField]
        private GameObject _boxWithDetailsPanel;
        [SerializeField]
        private GameObject _completeForm;
        [SerializeField]
        private UITexture _completeFormShadow;

        private bool _isDone;

        private int _placedDetailsCnt = 0;
        private Mass[] _masses;

        public int TexturesCount
        {
            get
            {
                return _textures.Length;
            }
        }

        public override void Start()
        {
            MinigameName = "Plastic";

            base.Start();

            _masses = GetComponentsInChildren<Mass>();

            // Depths start at 0 and drop by one per texture, so three textures give 0, -1 and -2.
            var depths = new List<int>(_textures.Length);
            var depth = 0;
            foreach (var tex in _textures)
            {
                depths.Add(depth);
                depth--;
            }

            for (int i = 0; i < _textures.Length; i++)
            {
                var t = _textures[i];
                var shadow = _textureShadows[i];
                // Drawing and removing a random entry gives each texture a distinct depth. Its
                // shadow sits _textureShadows.Length higher, so with three textures the one at
                // depth 0 gets a shadow at depth 3.
                var index = UnityEngine.Random.Range(0, depths.Count);
                t.depth = depths[index];
                shadow.depth = t.depth + _textureShadows.Length;
                depths.RemoveAt(index);
            }

            _levelLoader.SelectShapeWnd.Opening += SelectShapeWndOpening;
            _levelLoader.SelectShapeWnd.Closing += SelectShapeWndClosing;
        }

        private void SelectShapeWndClosing(SelectMinigameWnd obj)
        {
            SetMassesEnabled(true);
        }

        private void SelectShapeWndOpening(SelectMinigameWnd obj)
        {
            SetMassesEnabled(false);
        }

        public void SetMassesEnabled(bool isEnabled)
        {
            // Turns the colliders of every mass element on or off together.
            _masses.ForEach(m =>
                m._stuff.ForEach(element => element.GetComponent<Collider2D>().enabled = isEnabled));
        }

        public override void Done()
        {
            if (_isDone)
            {
                return;
            }

            _isDone = true;

            // _masses is filled here if Start has not set it yet.
            if (_masses == null)
            {
                _masses = GetComponentsInChildren<Mass>();
            }

            SetMassesEnabled(false);

            EventDelegate.Execute(OnShapeComplete);

            // The only shadow whose depth equals the shadow count is the one paired with the
            // texture drawn at depth 0, the topmost shape.
            _completeFormShadow.mainTexture = _textureShadows.Single(t => t.depth == _textureShadows.Length).mainTexture;

            // The sound is played once, whatever the number of slots.
            Sound.PlastDone.Play();
            _detailSlots.ForEach(slot =>
            {
                slot.gameObject.GetComponent<UISprite>().enabled = true;
                slot.PlacableObjectAccepted += obj =>
                {
                    _placedDetailsCnt++;
                    if (_placedDetailsCnt >= _detailSlots.Length)
                    {
                        HideDetailsPanel();
                    }
                };
            });
        }

        public void HideDetailsPanel()
        {
            var tweener = _boxWithDetailsPanel.GetComponent<TweenPosition>();
            // base.Done runs only when the reverse tween finishes, so the panel has moved out
            // before the minigame is reported done.
            tweener.SetOnFinished(() =>
            {
                _levelLoader.HideSelectMinigameButton();
                UiController.HideBackButton();
                base.Done();
            });
            tweener.PlayReverse();
        }

        private void OnDestroy()
        {
            _levelLoader.SelectShapeWnd.Opening -= SelectShapeWndOpening;
            _levelLoader.SelectShapeWnd.Closing -= SelectShapeWndClosing;
        }
    }
}
