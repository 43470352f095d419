/*
 * A wearable item that can open a sub-minigame window. ShowSubminigameWindow clones the window
 * prefab under the UI root, tints it with _colors and waits for its Completed event.
 * HideSubminigameWindow then shows the finished look, destroys the window after 2 seconds and
 * raises SubMinigameWindowHided, which WearingMinigame waits for before counting the slot.
 */
namespace DRARITEC.Bears
{
    using System.Collections;
    using UnityEngine;

    public class WearObject : MonoBehaviour
    {
        [SerializeField]
        private GameObject _complete;
        [SerializeField]
        private GameObject _start;

        private PlacableObject _placableObject;

        [SerializeField]
        private WearSubMinigame _subMinigameWindowPrefab;

        private WearSubMinigame _subminigameInstance;

        /// <summary>
        /// Colors are matched to the window's sprite groups by index, and groups without a color
        /// become white.
        /// </summary>
        [SerializeField]
        private Color[] _colors = new Color[] {Color.white};

        public event System.Action<WearObject> SubMinigameWindowHided;
        
        public bool HasMinigame
        {
            get
            {
                // Items without a window prefab skip the sub-minigame, and WearingMinigame counts
                // their slot at once.
                return _subMinigameWindowPrefab != null;
            }
        }

        public void SetComplete()
        {
            _complete.SetActive(true);
            // _start is optional; only _complete must be set.
            if (_start != null)
            {
                _start.SetActive(false);
            }
        }

        public void ShowSubminigameWindow()
        {
            if (_subMinigameWindowPrefab == null)
            {
                return;
            }

            var go =  NGUITools.AddChild(GetComponentInParent<UIRoot>().gameObject, _subMinigameWindowPrefab.gameObject);
            _subminigameInstance = go.GetComponent<WearSubMinigame>();
            _subminigameInstance.gameObject.SetActive(true);
            _subminigameInstance.SetColor(_colors);
            _subminigameInstance.Completed += () => StartCoroutine(HideSubminigameWindow());
        }

        public IEnumerator HideSubminigameWindow()
        {
            SetComplete();

            yield return new WaitForSeconds(2f);
            Destroy(_subminigameInstance.gameObject);
            FireSubMinigameWindowHided();
        }

        private void FireSubMinigameWindowHided()
        {
            var handler = SubMinigameWindowHided;
            if (handler != null)
            {
                handler(this);
            }
        }

    }
}
