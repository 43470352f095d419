/*
 * Tutorial for constructor levels that demonstrates placing a piece while keeping the
 * constructor's PlacedObjectsCnt in step. Awake takes the piece list from the Constructor on the
 * same object and subscribes to every piece's DragStarted. The first real drag unsubscribes from
 * all of them, so only that drag is handled here. Each item returned through the tutorial also
 * lowers the count.
 */
using DRARITEC.State;
using DRARITEC.UserInput;
using UnityDI;
using UnityEngine.Assertions;

namespace DRARITEC.Bears
{
    public class ConstructorTutorial : PlacableObjTuturialBase
    {
        [Dependency]
        public IStateSerializer StateSerializer { get; set; }

        [Dependency]
        public IInputController InputController { get; set; }

        private Constructor _constructor;

        public override void Awake()
        {
            base.Awake();

            _constructor = GetComponent<Constructor>();

            PlacableObjects = _constructor.PlacableObjects;

            // A drag cancels the demo and puts its placed piece back without OnItemReturned; the
            // counter is put right first (these handlers run before the base class's).
            foreach (var placableObject in PlacableObjects)
            {
                placableObject.DragStarted += PlacableObjectDragStarted;
            }
        }

        private void PlacableObjectDragStarted(PlacableObject placableObject)
        {
            foreach (var po in PlacableObjects)
            {
                po.DragStarted -= PlacableObjectDragStarted;
            }

            // Only a demo piece that is still placed was counted, so only then is one taken off.
            if (TutorialPlacableObject != null && TutorialPlacableObject.IsPlaced)
            {
                _constructor.PlacedObjectsCnt--;
            }
        }

        /// <summary>
        /// The base handling runs first, then the returned piece no longer counts as placed.
        /// </summary>
        protected override void OnItemReturned(PlacableObject placableObject)
        {
            base.OnItemReturned(placableObject);
            _constructor.PlacedObjectsCnt--;
        }
    }
}
