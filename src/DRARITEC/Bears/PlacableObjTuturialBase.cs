/*
 * Runs a timed placement demo: after set delays it highlights the first unplaced object and then
 * its first placeholder. It then places the object there and returns it. Subclasses must set
 * PlacableObjects before Start. The first drag of any of those objects stops the demo and
 * unsubscribes from all of them.
 */
using System.Collections;
using System.Linq;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Bears
{
    public class PlacableObjTuturialBase : SceneObject
    {
        private bool _isPassed;
        private IEnumerator _tutorialCoroutine;

        [SerializeField]
        private float _highlightObjectDelay = 3;

        [SerializeField]
        private float _highlightSlotDelay = 3;

        [SerializeField]
        private float _returnDelay = 3;

        protected PlacableObject TutorialPlacableObject { get; set; }

        protected PlacableObject[] PlacableObjects { get; set; }

        public void Start()
        {
            Init();
        }

        public void Init()
        {
            _tutorialCoroutine = ShowTutorialCoroutine();
            StartCoroutine(_tutorialCoroutine);

            foreach (var placableObject in PlacableObjects)
            {
                placableObject.DragStarted += PlacableObjectDragStarted;
            }
        }

        protected virtual void OnItemReturned(PlacableObject placableObject)
        {
        }

        private void PlacableObjectDragStarted(PlacableObject placableObject)
        {
            foreach (var po in PlacableObjects)
            {
                // Unsubscribes from every object so that later drags do not cancel again.
                po.DragStarted -= PlacableObjectDragStarted;
            }
            Cancel();
        }

        private void Cancel()
        {
            StopCoroutine(_tutorialCoroutine);
            _isPassed = true;

            if (TutorialPlacableObject != null && TutorialPlacableObject.IsPlaced)
            {
                // Undoes a placement the demo made if the player starts dragging while it is
                // placed.
                TutorialPlacableObject.ReturnToInitialPosition(true);
            }
        }

        private IEnumerator ShowTutorialCoroutine()
        {
            yield return new WaitForEndOfFrame();

            var constructor = GetComponent<Constructor>();

            yield return new WaitForSeconds(_highlightObjectDelay);

            // First throws if every object is already placed.
            TutorialPlacableObject =
                PlacableObjects.First(po => !po.IsPlaced);
            
            TutorialPlacableObject.Highlight();

            yield return new WaitForSeconds(_highlightSlotDelay);

            // Without a placeholder, the demo stops after highlighting the object.
            var correspondingPlaceHolder = TutorialPlacableObject.CorrespondingPlaceHolders.FirstOrDefault();

            if (correspondingPlaceHolder != null)
            {
                correspondingPlaceHolder.Highlight();
                yield return new WaitForSeconds(3);

                TutorialPlacableObject.PlaceToPlaceHolder(correspondingPlaceHolder, true, false);

                yield return new WaitForSeconds(_returnDelay);

                // Hook for subclasses, called just before the demo object goes back to its start.
                OnItemReturned(TutorialPlacableObject);

                TutorialPlacableObject.ReturnToInitialPosition(false);
            }
        }
    }
}
