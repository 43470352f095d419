/*
 * Draggable puzzle piece that snaps onto placeholders sharing its Id. On drag start it grows to
 * its first matching placeholder's size, raises its sprite depths by 20, leaves colliders on only
 * for matching placeholders and raises DragStarted. On release it tries PlaceToPlaceHolder with
 * the drop surface: on success it is reparented beside the placeholder and Update glides it there;
 * on failure it counts a mistake, gets back its size and sprite and glides back to
 * InitialPosition. While held, Update shows a hint at intervals and ends the drag once no touches
 * remain. ReturnToInitialPosition undoes a placement and frees the matching placeholders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Audio;
using DRARITEC.UserInput;
using UnityEngine;

namespace DRARITEC.Bears
{
    public class PlacableObject : UIDragDropItem
    {
        /// <summary>
        /// Local z kept while dragging and added again while gliding in Update.
        /// </summary>
        [SerializeField]
        private float _zOffsetWhenDragging;
        [SerializeField]
        private string _correctSpriteName;

        [SerializeField]
        private GameObject _highlightEffect;

        /// <summary>
        /// Added once to the local position in Start, before InitialPosition is recorded, so every
        /// return lands on the shifted spot.
        /// </summary>
        [SerializeField]
        private Vector3 _offset = Vector3.zero;

        /// <summary>
        /// Only placeholders with an equal Id accept this piece; it is read in Awake to find them.
        /// </summary>
        public int Id;

        /// <summary>
        /// Captured in Start from the first sprite's starting name and put back whenever the piece
        /// goes back.
        /// </summary>
        private string _incorrectSpriteName;
        /// <summary>
        /// Misses since the last hint; it goes back to 0 when it reaches the constructor's
        /// NumberOfMistakesToHighlight.
        /// </summary>
        private int _numberOfMistakes;
        private Transform _initialParent;
        private Constructor _constructor;

        public Vector2 InitialPosition { get; private set; }
        /// <summary>
        /// Local position that Update glides towards while _dragReleased is true.
        /// </summary>
        private Vector2 _targetPosition;

        private bool _isDragging;

        /// <summary>
        /// True if dragging has finished and we are currently moving to some placeholder
        /// </summary>
        private bool _dragReleased;

        private UISprite[] _sprites;

        /// <summary>
        /// Taken in Awake in the same order as _sprites and restored after each drag.
        /// </summary>
        private int[] _initialSpriteDepthes;
        private int _initialHeight;
        private int _initialWidth;
        /// <summary>
        /// Built once in Awake, so a placeholder whose Id changes later is not picked up.
        /// </summary>
        private List<PlaceHolder> _correspondingPlaceHolders;
        private PlaceHolder[] _placeHolders;
        /// <summary>
        /// Seconds held since the drag started or since the last hint.
        /// </summary>
        private float _timeSinceDragStarted;

        /// <summary>
        /// Last placeholder that accepted this piece; ReturnToInitialPosition leaves it set.
        /// </summary>
        public PlaceHolder PlaceHolder;

        private Transform _placeHoldersPanel;

        /// <summary>
        /// True if object placed on some correct placeholder
        /// </summary>
        public bool IsPlaced { get; private set; }

        public event Action<PlacableObject> DragStarted;
        public event Action DragFinished;
        public event Action<PlacableObject> Placed;

        public List<PlaceHolder> CorrespondingPlaceHolders
        {
            get { return _correspondingPlaceHolders; }
        }

        public string CorrectSpriteName
        {
            get { return _correctSpriteName; }
        }

        public string IncorrectSpriteName
        {
            get { return _incorrectSpriteName; }
        }

        public BoxCollider BoxCollider { get; private set; }

        private UITweener[] _tweeners;

        protected override void Awake()
        {
            base.Awake();
            BoxCollider = GetComponent<BoxCollider>();
            _sprites = GetComponentsInChildren<UISprite>();
            // May be null; the mistake and timer hints are then skipped.
            _constructor = GetComponentInParent<Constructor>();

            // Any placeholder in the scene leads to its parent, and every placeholder under that
            // parent becomes a candidate.
            var placeholder = FindObjectOfType<PlaceHolder>();
            var placeholdersPanel = placeholder.transform.parent;
            _placeHolders = placeholdersPanel.GetComponentsInChildren<PlaceHolder>();

            _correspondingPlaceHolders = _placeHolders.Where(s => s.Id == Id).ToList();

            _initialSpriteDepthes = new int[_sprites.Length];
            for (var i = 0; i < _sprites.Length; i++)
            {
                _initialSpriteDepthes[i] = _sprites[i].depth;
            }
            _tweeners = GetComponentsInChildren<UITweener>();
        }

        /// <summary>
        /// Moves the effect onto the piece, turns it on through ActivatableObject when present or
        /// else by SetActive, and restarts its tweener and every tweener on the piece.
        /// </summary>
        public void Highlight()
        {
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

        // Use this for initialization
        protected override void Start()
        {
            base.Start();

            // The first sprite is the main one; its name, height and width are the resting look
            // restored on return.
            var mainSprite = _sprites[0];
            _incorrectSpriteName = mainSprite.spriteName;

            transform.localPosition += _offset;

            InitialPosition = transform.localPosition;
            _initialHeight = mainSprite.height;
            _initialWidth = mainSprite.width;
            _initialParent = transform.parent;
        }

        protected override void OnDragDropStart()
        {
            WearTutorial.Cancel();
            if (!string.IsNullOrEmpty(_correctSpriteName))
                _sprites[0].spriteName = _correctSpriteName;

            // Recorded before the base call so the release can put the piece back under this
            // parent.
            _initialParent = transform.parent;
            base.OnDragDropStart();

            _isDragging = true;
            _dragReleased = false;
            for (var i = 0; i < _sprites.Length; i++)
            {
                // Drawn 20 depth levels higher while held, so it stays above its neighbours.
                _sprites[i].depth += 20;
            }

            //make sprites biigger.
            var placeHolderSprite = _correspondingPlaceHolders[0].GetComponent<UISprite>();
            // Needs at least one placeholder with this Id, since the first one sets the drag size.
            SetSpritesSize(placeHolderSprite.height, placeHolderSprite.width);
            // Colliders go off on every placeholder and back on only for the matching ones, so
            // only those can become the drop surface.
            foreach (var ph in _placeHolders)
            {
                ph.BoxCollider.enabled = false;
            }

            foreach (var ph in _correspondingPlaceHolders)
            {
                ph.BoxCollider.enabled = true;
            }

            Sound.PieceGet.Play();

            if (DragStarted != null)
            { DragStarted(this); }
        }

        protected override void OnDragDropMove(Vector2 delta)
        {
            base.OnDragDropMove(delta);
            // The base move can change z; it is forced back to the drag offset on every move.
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, _zOffsetWhenDragging);
        }

        private void SetSpritesSize(int height, int width)
        {
            foreach (var sprite in _sprites)
            {
                sprite.width = width;
                sprite.height = height;
            }
        }

        /// <summary>
        /// Unity calls this on pause and resume; a drag still running is aborted by snapping home,
        /// restoring depths and ending the base drag with no surface, without raising DragFinished.
        /// </summary>
        public void OnApplicationPause(bool paused)
        {
            if (_isDragging)
            {
                ReturnToInitialPosition(true);
                _isDragging = false;
                _timeSinceDragStarted = 0f;
                for (var i = 0; i < _sprites.Length; i++)
                {
                    _sprites[i].depth = _initialSpriteDepthes[i];
                }
                base.OnDragDropRelease(null);
            }

        }

        /// <summary>
        /// Resets local position to zero and scale to one under the recorded parent;
        /// InitialPosition is untouched.
        /// </summary>
        public void ReturnToInitialParent()
        {
            transform.SetParent(_initialParent);
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;
        }

        protected override void OnDragDropRelease(GameObject surface)
        {

            // DragFinished is raised before anything is decided, for hits and misses alike.
            if (DragFinished != null)
                DragFinished();

            transform.SetParent(_initialParent);

            for (var i = 0; i < _sprites.Length; i++)
            {
                _sprites[i].depth = _initialSpriteDepthes[i];
            }

            _sprites[0].color = Color.white;

            _isDragging = false;
            _dragReleased = true;
            _timeSinceDragStarted = 0f;

            // A null surface, or one without a PlaceHolder, counts as a miss.
            var placeHolder = surface != null ? surface.GetComponent<PlaceHolder>() : null;
            if (!PlaceToPlaceHolder(placeHolder))
            {
                _numberOfMistakes++;
                // With a threshold of 3, the third miss highlights a free placeholder and starts
                // the count again.
                if (_constructor != null && _numberOfMistakes >= _constructor.NumberOfMistakesToHighlight)
                {
                    HighlightCorrrespoindingPlaceholder();
                    _numberOfMistakes = 0;
                }

                _targetPosition = InitialPosition;

                SetSpritesSize(_initialHeight, _initialWidth);
                // On a miss the base drop is finished with no surface, then the resting sprite
                // name and a lose sound follow.
                base.OnDragDropRelease(null);
                _sprites[0].spriteName = _incorrectSpriteName;
                Sound.PieceLose.Play();
            }


        }

        /// <summary>
        /// Picks the first matching placeholder that exists and is not busy; if all are busy
        /// nothing is shown.
        /// </summary>
        private void HighlightCorrrespoindingPlaceholder()
        {
            var placeholder = _correspondingPlaceHolders.FirstOrDefault(cph => cph != null && !cph.IsBusy);
            if (placeholder != null)
            {
                placeholder.Highlight();
            }
               
        }

        /// <summary>
        /// Instantly snaps position and resets rotation; otherwise a coroutine moves it over about
        /// a sixth of a second. Either way every matching placeholder is shown again and freed, not
        /// just the one it sat on.
        /// </summary>
        public void ReturnToInitialPosition(bool instantly = true)
        {
            _targetPosition = InitialPosition;
            if (instantly)
            {
                transform.localPosition = InitialPosition;
                transform.localRotation = Quaternion.identity;
            }
            else
                StartCoroutine(SmoothMoveObject(InitialPosition));
            _sprites[0].spriteName = _incorrectSpriteName;
            SetSpritesSize(_initialHeight, _initialWidth);
            _sprites[0].GetComponent<Collider>().enabled = true;

            foreach (var ph in _correspondingPlaceHolders)
            {
                ph.Unhide();
                ph.IsBusy = false;
            }

            IsPlaced = false;

        }

        /// <summary>
        /// t grows by six times the frame time, so at 60 fps the move takes about 10 frames. The
        /// Vector2 lerp drops z, leaving the final z at 0.
        /// </summary>
        private IEnumerator SmoothMoveObject(Vector2 newPos)
        {
            float t = 0f;
            Vector3 startPos = transform.localPosition;
            while (t < 1f)
            {
                transform.localPosition = Vector2.Lerp(startPos, newPos, t);
                yield return new WaitForEndOfFrame();
                t += Time.deltaTime * 6f;
            }
            transform.localPosition = newPos;
        }



        /// <summary>
        /// Try to place object to place holder. If object already placed on placeholder, but not on true place - return false
        /// </summary>
        /// <param name="placeHolder">target placeholder</param>
        /// <param name="forcePlace">force place to placeholder, even if objecet wasn't physically dragged to placeholder</param>
        /// <param name="instantPlace"></param> 
        /// <returns>True if object can be placed to placeholder</returns>
        public bool PlaceToPlaceHolder(PlaceHolder placeHolder, bool forcePlace = false, bool instantPlace = false)
        {
            // A null or wrong-Id placeholder is rejected before anything changes.
            if (placeHolder == null || placeHolder.Id != Id)
            {
                return false;
            }
            var sprite = placeHolder.GetComponent<UISprite>();
            SetSpritesSize(sprite.height, sprite.width);
            if (!string.IsNullOrEmpty(_correctSpriteName))
                _sprites[0].spriteName = _correctSpriteName;
            // A forced placement counts as released, so the piece is reparented and glides, or
            // snaps with instantPlace, instead of staying under the pointer.
            _dragReleased = forcePlace || _dragReleased;
            if (_dragReleased)
            {
                transform.SetParent(placeHolder.transform.parent);
                _targetPosition = placeHolder.transform.localPosition;
                _sprites[0].GetComponent<Collider>().enabled = false;
                if (instantPlace)
                {
                    transform.localPosition = placeHolder.transform.localPosition;
                }
            }
            else
            {
                // Still being dragged: it jumps onto the placeholder in world space, pushed along
                // z by the drag offset.
                transform.position = placeHolder.transform.position + Vector3.forward * _zOffsetWhenDragging;
            }
            transform.localRotation = placeHolder.transform.localRotation;

            PlaceHolder = placeHolder;

            // Placed is raised before the placeholder accepts, so its handlers still see IsBusy
            // and IsPlaced false.
            OnPlaced();

            // forcePlace is passed on so the placeholder skips its sound and events.
            placeHolder.OnPlacableObjectAccepted(this, forcePlace);
            IsPlaced = true;

            return true;
        }

        // Update is called once per frame
        protected override void Update()
        {
            base.Update();

            if (_isDragging)
            {
                if (_constructor != null)
                {
                    _timeSinceDragStarted += Time.deltaTime;
                    // With a TimeToHighlight of 5, hints appear at 5 s, 10 s and so on while the
                    // piece is held.
                    if (_timeSinceDragStarted >= _constructor.TimeToHighlight)
                    {
                        HighlightCorrrespoindingPlaceholder();
                        _timeSinceDragStarted = 0f;
                    }
                }

                // When no touches remain, the drag is ended as a drop on nothing.
                if (EndlessLandscape.Instance.UiController.InputController.Touches.Count() == 0)
                {
                    OnDragDropRelease(null);
                }
            }

            if (!_dragReleased) return;

            // Velocity starts at zero each frame and the smooth time is twice the frame time, so
            // each frame closes roughly a quarter of the remaining gap.
            Vector2 dummy = Vector2.zero;
            transform.localPosition = Vector2.SmoothDamp(transform.localPosition, _targetPosition, ref dummy, Time.deltaTime * 2f);
            // SmoothDamp on Vector2 loses z, so the drag offset is added back.
            transform.localPosition += Vector3.forward * _zOffsetWhenDragging;
            // Once within one unit in x and y the piece snaps to the target and gliding stops.
            if (Vector2.SqrMagnitude(transform.localPosition - (Vector3)_targetPosition) < 1f)
            {
                transform.localPosition = (Vector3)_targetPosition + Vector3.forward * _zOffsetWhenDragging;
                _dragReleased = false;
            }
        }

        /// <summary>
        /// The handler is copied to a local before the null check and call.
        /// </summary>
        public void OnPlaced()
        {
            var h = Placed;
            if (h != null) h(this);
        }
    }
}
