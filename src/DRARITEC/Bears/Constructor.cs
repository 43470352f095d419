/*
 * Runs the drag-and-place assembly minigames. Placeholders and placable objects under this object
 * are sorted by Id, so index i of one array pairs with index i of the other. Start attaches Placed
 * handlers that count placements and finish once the count reaches the object total, hooks drag
 * events that switch colliders, and can preinstall random pairs. For the Constructor and Plastic
 * kinds it may also offer a purchase popup shortly after loading, and it sets a completion sprite
 * on the result screen.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Bears.Config;
using UnityDI;
using UnityEngine;
using UnityEngine.Events;

namespace DRARITEC.Bears
{
    public class Constructor : MinigameBase
    {
        [Dependency]
        public InApp.InAppPurchaseManager InAppManager { private get; set; }

        [SerializeField]
        private UnityEvent _onDoneAction;

        [SerializeField]
        private int _preinstalledItemsAmount;

        [SerializeField]
        private float _timeToHighlight;

        [SerializeField]
        private float _numberOfMistakesToHighlight;

        private PlacableObject[] _placableObjects;
        private PlaceHolder[] _placeHolders;
        [SerializeField]
        private string _completeTextureName;

        public bool PlaceRandomObjectsToSlots;

        private int _placedObjectsCnt;
        private UI.PurchasePopup _purchasePopup;

        public int PlacedObjectsCnt
        {
            get { return _placedObjectsCnt; }
            set { _placedObjectsCnt = value; }
        }

        public float TimeToHighlight
        {
            get { return _timeToHighlight; }
        }

        public float NumberOfMistakesToHighlight
        {
            get { return _numberOfMistakesToHighlight; }
        }

        public override void Awake()
        {
            base.Awake();
            // Sorting by Id is what makes the index pairing in Init and in the preinstall step
            // match each object with its slot.
            _placeHolders = GetComponentsInChildren<PlaceHolder>().OrderBy(ph => ph.Id).ToArray();
            _placableObjects = GetComponentsInChildren<PlacableObject>().OrderBy(po => po.Id).ToArray();

            if (_miniGame == MiniGame.Constructor || _miniGame == MiniGame.Plastic)
            {
                StartCoroutine(ShowPurchasePopup());
            }
        }

        void OnDestroy()
        {
            UiController.OnGoBack -= UiControllerOnGoBack;
        }

        void PlacableObjectDragFinished()
        {
            foreach (var placableObject in _placableObjects.Where(p=>!p.IsPlaced))
            {
                placableObject.BoxCollider.enabled = true;
            }
        }

        /// <summary>
        /// Every object's collider goes off while one is dragged, the dragged one included.
        /// DragFinished turns back on only the unplaced ones, so placed objects stay inert.
        /// </summary>
        void PlacableObjectDragStarted(PlacableObject placableObject)
        {
            foreach (var po in _placableObjects)
            {
                po.BoxCollider.enabled = false;
            }
        }

        public PlaceHolder[] PlaceHolders
        {
            get
            {
                return _placeHolders;
            }
        }

        public PlacableObject[] PlacableObjects
        {
            get
            {
                // Fills lazily, so callers that read this before Awake still get the sorted array.
                if (_placableObjects == null)
                {
                    _placableObjects = GetComponentsInChildren<PlacableObject>().OrderBy(po => po.Id).ToArray();                    
                }
                return _placableObjects;
            }
        }

        private IEnumerator ShowPurchasePopup()
        {
            yield return new WaitForSeconds(0.5f);
            var count = BearsConfig.GetCompleteMinigame(_miniGame);
            // Shown when the stored completion count is even and nonzero, for example 2 or 4; the
            // counter is reset only when the popup is actually shown.
            if (count != 0 && count % 2 == 0)
            {
                if (!InAppManager.IsEverythingUnlocked())
                {
                    if (InAppManager.HasInternetConnection() && InAppManager.Inited)
                    {
                        BearsConfig.ResetCompleteMinigame(_miniGame);
                        UiController.ShowPurchasePopup("AllInApps");
                    }
                }
            }
        }

        private void Init()
        {
            UiController.OnGoBack += UiControllerOnGoBack;

            // Handlers go on objects 0 up to the placeholder count minus one, while completion
            // needs the counter to reach the full object count, so both arrays are expected to be
            // the same length.
            for (int i = 0; i < _placeHolders.Length; i++)
            {
                _placableObjects[i].Placed += o =>
                {
                    _placedObjectsCnt += 1;
                    if (_placedObjectsCnt == _placableObjects.Length)
                    {
                        _levelLoader.HideSelectMinigameButton();
                        UiController.HideBackButton();
                        Done();
                    }
                };
            }
        }

        public override void Start()
        {
            MinigameName = "Constructor";
            base.Start();
            // Init runs before the preinstall below, so any Placed event those placements raise is
            // already counted.
            Init();

            foreach (var placableObject in _placableObjects)
            {
                placableObject.DragStarted += PlacableObjectDragStarted;
                placableObject.DragFinished += PlacableObjectDragFinished;
            }

            if (PlaceRandomObjectsToSlots)
            {
                List<int> randoms = new List<int>();
                // Draws distinct indices by rejection: the loop advances only on a new index, so
                // _preinstalledItemsAmount must not exceed the object count.
                for (int i = 0; i < _preinstalledItemsAmount; )
                {
                    var random = Random.Range(0, _placableObjects.Length);
                    if (randoms.Contains(random) == false)
                    {
                        randoms.Add(random);
                        i++;
                    }
                }


                foreach (var id in randoms)
                {
                    // Object i goes into placeholder i, relying on the Id-sorted pairing.
                    if (!_placableObjects[id].PlaceToPlaceHolder(_placeHolders[id], true, true))
                    {
                        Debug.LogError(string.Format("Can not place object with id {0} to slot with id {1}", _placableObjects[id].Id, _placeHolders[id].Id));
                    }
                }

            }
        }

        void UiControllerOnGoBack()
        {
            // Leaving the game unsubscribes and disables every object's collider, so nothing can
            // be dragged afterwards; OnDestroy removes the handler if this never ran.
            UiController.OnGoBack -= UiControllerOnGoBack;
            foreach (var placableObject in _placableObjects)
            {
                placableObject.GetComponent<Collider>().enabled = false;
            }
        }

        public override void Done()
        {
            base.Done();
            _onDoneAction.Invoke();
        }

        #region Public 

        public PlaceHolder GetPlaceHolder(int id)
        {
            // Returns null when no placeholder has the Id; SingleOrDefault throws if two share it.
            return _placeHolders.SingleOrDefault(ph => ph.Id == id);
        }

        #endregion

        protected override void ShowResultScreen()
        {
            base.ShowResultScreen();
            if (_miniGame == MiniGame.Constructor || _miniGame == MiniGame.Plastic)
            {
                GetComponentInChildren<ConstructorResultWnd>().SetSpriteComplete(_completeTextureName);
            }
        }
    }
}
