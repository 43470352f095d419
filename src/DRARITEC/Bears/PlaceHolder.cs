/*
 * Drop target for pieces with the same Id. Awake records the sprite's depth and hooks every child
 * tweener so the depth comes back when a highlight animation ends. Highlight lifts the sprite to
 * depth 10, shows an optional effect and replays the tweeners. On accepting a piece it becomes
 * busy and hides its sprite; a normal placement also plays a sound, raises PlacableObjectAccepted
 * and runs the inspector events, while a forced one does none of these. Unhide and clearing IsBusy
 * are done by the piece's ReturnToInitialPosition.
 */
using System;
using System.Collections.Generic;
using DRARITEC.Audio;
using UnityEngine;

namespace DRARITEC.Bears
{
    [RequireComponent(typeof(UISprite))]
    [RequireComponent(typeof(BoxCollider))]
    public class PlaceHolder : UIDragDropContainer
    {
        /// <summary>
        /// Pieces with an equal Id are the only ones this placeholder takes.
        /// </summary>
        public int Id;
        private bool _isHighlighted;
        private UISprite _sprite;
        private int _initialDepth;
        private UITweener[] _tweeners;

        [SerializeField]
        private GameObject _highlightEffect;

        /// <summary>
        /// Event will be raised then some placableobject has been placed on this place holder (regardless target)
        /// </summary>
        public event Action<PlacableObject> PlacableObjectAccepted;

        [SerializeField]
        private List<EventDelegate> events = new List<EventDelegate>();

        public BoxCollider BoxCollider { get; private set; }

        /// <summary>
        /// Set on acceptance; a busy placeholder is skipped when a piece looks for one to
        /// highlight.
        /// </summary>
        public bool IsBusy { get; set; }

        private Color _initialSpriteColor = Color.white;

        /// <summary>
        /// Runs when any tweener finishes, undoing the depth raise from Highlight.
        /// </summary>
        void HighlightingFinished()
        {
            _sprite.depth = _initialDepth;
        }

        void Awake()
        {
            BoxCollider = GetComponent<BoxCollider>();
            _sprite = GetComponent<UISprite>();
            _initialSpriteColor = _sprite.color;
            _tweeners = GetComponentsInChildren<UITweener>();
            _initialDepth = _sprite.depth;
            foreach (var tweener in _tweeners)
            {
                tweener.AddOnFinished(HighlightingFinished);
            }
        }

        public void Highlight()
        {
            // Fixed depth that puts the sprite in front while highlighted; it drops back when a
            // tweener finishes.
            _sprite.depth = 10;
            if (_highlightEffect != null)
            {
                _highlightEffect.transform.position = transform.position;
                var activatable = _highlightEffect.GetComponent<ActivatableObject>();
                if (activatable != null)
                {
                    activatable.Activate();
                }
                else
                {
                    _highlightEffect.gameObject.SetActive(true);
                }

                var effectTweener = _highlightEffect.GetComponentInChildren<UITweener>();
                if (effectTweener != null)
                {
                    effectTweener.ResetToBeginning();
                    effectTweener.PlayForward();
                }
            }
            foreach (var tweener in _tweeners)
            {
                tweener.ResetToBeginning();
                tweener.PlayForward();
            }
        }



        public bool IsHighlighted
        {
            get { return _isHighlighted; }
            set { _isHighlighted = value; }
        }

        public void OnPlacableObjectAccepted(PlacableObject pO, bool forcePlace = false)
        {
            IsBusy = true;
            if (!forcePlace)
            {
                Sound.PieceIncert.Play();

                if (PlacableObjectAccepted != null)
                    PlacableObjectAccepted(pO);

                EventDelegate.Execute(events);
            }

            Hide();
        }

        /// <summary>
        /// Only the sprite is turned off; the collider and IsBusy are left as they are.
        /// </summary>
        public void Hide()
        {
            _sprite.enabled = false;
        }

        public void Unhide()
        {
            _sprite.enabled = true;
        }
    }
}
