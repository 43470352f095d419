/*
 * Detects when the player has filled a shape. After a 3-second delay it counts, each frame, how
 * many mass elements lie over any collider on layer 11, the layer it puts itself on. Once all of
 * them do, it calls Done on the parent minigame.
 */
namespace DRARITEC.Bears
{
    using System.Collections;
    using System.Linq;
    using Generic.Monads;
    using UnityEngine;

    public class RequiredShape : MonoBehaviour
    {
        private Collider2D _collider;
        [SerializeField]
        private Mass[] _masses;

        public UITexture FormSprite;

        public UITexture FormCompleteSprite;

        private int _elementsAmount;
        private int _mask;
        private bool _isStarted;
        private MinigameBase _minigame;

        public void Awake()
        {
            _collider = GetComponent<Collider2D>();
            _mask = 1 << 10;
        }

        public void Start()
        {
            _elementsAmount = _masses.Sum(m => m.ElementsAmount);

            StartCoroutine(WaitAndStart());
            // Moving this object to layer 11 puts its collider under the 1 << 11 mask that
            // OverlapPoint uses in Update.
            gameObject.layer = 11;
            _minigame = GetComponentInParent<MinigameBase>();
        }

        private IEnumerator WaitAndStart()
        {
            yield return new WaitForSeconds(3f);
            _isStarted = true;
        }

        public void Update()
        {
            if (!_isStarted)
            {
                return;
            }

            if (_minigame != null && _minigame.IsDone)
            {
                return;
            }

            var count = 0;

            foreach (var mass in _masses)
            {
                foreach (var element in mass._stuff)
                {
                    var hitResult = Physics2D.OverlapPoint(element.transform.position, 1 << 11);

                    if (hitResult != null)
                    {
                        count++;
                    }
                }
            }

            // Done is called again each frame while the count holds, until the minigame reports
            // IsDone.
            if (count >= _elementsAmount && _minigame != null)
            {
                _minigame.Done();
            }
        }
    }
}
