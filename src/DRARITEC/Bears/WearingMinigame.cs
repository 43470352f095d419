/*
 * Runs the dressing minigame. It shows the first clothes panel after a delay and starts the
 * tutorial, and once the tutorial ends it listens to every place holder. Each accepted item counts
 * one filled slot, either at once or after its sub-minigame window closes, and the game finishes
 * when the count reaches the number of place holders. Panels are shown one after another as each
 * reports Hided.
 */
namespace DRARITEC.Bears
{
    using System.Collections;
    using Audio;
    using UnityEngine;

    public class WearingMinigame : MinigameBase
    {
        private PlaceHolder[] _placeHolders;

        private int _occupiedSlots;

        private int _currentPanelIndex;

        [SerializeField]
        private WearingObjectsPanel[] _panels;
        [SerializeField]
        private float v_WaitAndShowPanel = 0.5f;

        private WearTutorial _wearTutorial;

        public override void Awake()
        {
            base.Awake();
            _wearTutorial = GetComponent<WearTutorial>();
            _placeHolders = GetComponentsInChildren<PlaceHolder>();
        }

        public override void Start()
        {
            // Going back disables the colliders of the placable items so they stop taking input.
            UiController.OnGoBack += UiControllerOnGoBack;
            MinigameName = "Wearing";

            base.Start();

            StartCoroutine(WaitAndShowFirstPanel());
        }

        private void OnDestroy()
        {
            UiController.OnGoBack -= UiControllerOnGoBack;
        }

        private void UiControllerOnGoBack()
        {
            // The handler removes itself, so it runs at most once.
            UiController.OnGoBack -= UiControllerOnGoBack;
            // Passing true also reaches inactive items.
            foreach (var obj in GetComponentsInChildren<PlacableObject>(true))
            {
                obj.GetComponent<Collider>().enabled = false;
            }
        }

        private IEnumerator WaitAndShowFirstPanel()
        {
            yield return StartCoroutine(WaitAndShowPanel(0));

            _wearTutorial.Show();
        }
        private IEnumerator WaitAndShowPanel(int index)
        {
            yield return new WaitForSeconds(v_WaitAndShowPanel);
            _panels[index].gameObject.SetActive(true);
        }

        public void SubscribeToPlacedEvents()
        {
            foreach (var placeHolder in _placeHolders)
            {
                placeHolder.PlacableObjectAccepted += PlaceHolderOnPlacableObjectAccepted;
            }

            // Only the first panel is subscribed here; PanelHided chains each later one.
            _panels[0].SubscribeToEvents();
            _panels[0].Hided += PanelHided;
        }

        private void PanelHided(WearingObjectsPanel sender)
        {
            _currentPanelIndex++;
            sender.Hided -= PanelHided;
            // With three panels, the index becomes 1 after the first panel hides, so panel 1 is
            // shown. After the third hides the index is 3, and nothing more is shown.
            if (_currentPanelIndex < _panels.Length)
            {
                StartCoroutine(WaitAndShowPanel(_currentPanelIndex));
                _panels[_currentPanelIndex].Hided += PanelHided;
            }
        }

        private void PlaceHolderOnPlacableObjectAccepted(PlacableObject placableObject)
        {
            var wearObject = placableObject.GetComponent<WearObject>();
            if (wearObject != null && wearObject.HasMinigame)
            {
                wearObject.ShowSubminigameWindow();
                // Here the slot is counted later, when the window has closed, not at placement.
                wearObject.SubMinigameWindowHided += CurrentWearObjectSubMinigameWindowHided;
            }
            else
            {
                CheckIsFinished();    
            }
        }

        private void CurrentWearObjectSubMinigameWindowHided(WearObject wearObject)
        {
            wearObject.SubMinigameWindowHided -= CurrentWearObjectSubMinigameWindowHided;
            CheckIsFinished();
        }

        private void CheckIsFinished()
        {
            _occupiedSlots++;
            // With four place holders, the fourth counted item calls Finished.
            if (_occupiedSlots >= _placeHolders.Length)
            {
                Finished();
            }
        }

        private void Finished()
        {
            Sound.EndFasten.Play();
            Done();
        }
    }
}
