/*
 * Runs the wear tutorial. Show records this component as the static instance and, one frame later,
 * hands the pants' placable objects to the base tutorial. Ending the tutorial, through Cancel or a
 * returned item, turns on WearingMinigame's placement counting.
 */
namespace DRARITEC.Bears
{
    using System.Collections;
    using UnityEngine;

    public class WearTutorial : PlacableObjTuturialBase
    {
        [SerializeField]
        private GameObject PantsContainer;

        public static bool IsCompleted { get; private set; }

        public void Start()
        {
        }

        private static WearTutorial _instance;

        WearingMinigame _wear;
        public void Show()
        {
            _instance = this;
            IsCompleted = false;

            _wear = GetComponent<WearingMinigame>();

            StartCoroutine(InitOnTheNextFrame());
        }

        private IEnumerator InitOnTheNextFrame()
        {
            yield return null;
            
            PlacableObjects = PantsContainer.GetComponentsInChildren<PlacableObject>();
            Init();
        }

        public static void Cancel()
        {
            if (_instance == null)
            {
                return;
            }

            // Once the tutorial is completed, Cancel does nothing, so the placement events are not
            // subscribed twice.
            if (IsCompleted)
            {
                return;
            }

            _instance.OnItemReturned(_instance.TutorialPlacableObject);
        }

        protected override void OnItemReturned(PlacableObject placableObject)
        {
            // A null object still completes the tutorial and starts placement counting.
            if (placableObject != null)
            {
                base.OnItemReturned(placableObject);
                placableObject.ReturnToInitialParent();
            }
            _instance._wear.SubscribeToPlacedEvents();
            IsCompleted = true;
        }
    }
}
