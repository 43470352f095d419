/*
 * Base for the small windows opened from wear items. Start waits 0.1 s, calls the subclass
 * InitSliders, then waits 1 s more before IsInitialized turns true, so slider moves during setup
 * do not cancel the tutorial. Subclasses call SliderValueChanged for each move and OnCompleted
 * when done. OnCompleted runs only once, raises Completed, and after 1 s plays the scale and alpha
 * tweens backward.
 */
namespace DRARITEC.Bears
{
    using System;
    using System.Collections;
    using UnityEngine;

    public class WearSubMinigame : MonoBehaviour
    {
        public event Action Completed;

        private bool _isInitialized;

        [SerializeField]
        private float _sliderCompleteThreshold = 0.8f;

        protected bool IsInitialized
        {
            get
            {
                return _isInitialized;
            }
        }
        
        [SerializeField]
        private GameObject _tutorialObject;

        [SerializeField]
        private GameObject _completeEffectPrefab;
        private GameObject _completeEffectInstance;

        [Serializable]
        public class SpritesArray
        {
            [SerializeField]
            public UISprite[] Sprites;
        }

        [SerializeField]
        private SpritesArray[] _coloringSprites;

        [SerializeField]
        private ParticleSystem _intermediateEffect;
        private TweenScale _tweeScale;
        private TweenAlpha _tweenAlpha;

        public void PlayEffect(Vector3 position)
        {
            var eff = _intermediateEffect;
            // The single intermediate effect is reused: it is moved to the given position and
            // restarted.
            eff.transform.position = position;

            eff.gameObject.SetActive(true);
            eff.Play();
        }

        public void CancelTutorial()
        {
            if (_tutorialObject != null)
            {
                Destroy(_tutorialObject);
            }
        }

        public virtual void Awake()
        {
            _tweenAlpha = GetComponentInChildren<TweenAlpha>();
            _tweeScale = GetComponentInChildren<TweenScale>();
        }

        public virtual void Start()
        {
            StartCoroutine(WaitAndInit());
        }

        protected virtual void InitSliders()
        {

        }

        private IEnumerator WaitAndInit()
        {
            yield return new WaitForSeconds(.1f);
            InitSliders();
            yield return new WaitForSeconds(1f);
            _isInitialized = true;
        }

        public void SetColor(Color[] colors)
        {
            for(int i = 0; i < _coloringSprites.Length; i++)
            {
                // Sprite group i gets colors[i], or white when colors is shorter, so one color and
                // three groups leave groups 1 and 2 white.
                var color = colors.Length > i ? colors[i] : Color.white;
                var array = _coloringSprites[i];
                foreach(var spite in array.Sprites)
                {
                    spite.color = color;
                }
            }
        }

        public virtual void SliderValueChanged(UISlider slider)
        {
            // Moves made before initialization ends leave the tutorial in place.
            if (_isInitialized)
            {
                CancelTutorial();
            }
        }

        protected void OnCompleted()
        {
            // Repeat calls, such as those ButtonsWnd makes each FixedUpdate once all sliders are
            // full, return here.
            if (isCompleted)
            {
                return;
            }

            isCompleted = true;

            // The effect instance is created at most once.
            if (_completeEffectPrefab != null && _completeEffectInstance == null)
            {
                _completeEffectInstance = Instantiate(_completeEffectPrefab);
            }

            var handler = Completed;
            if (handler != null)
            {
                handler();
            }

            StartCoroutine(WaitAndHide());
        }

        private IEnumerator WaitAndHide()
        {
            yield return new WaitForSeconds(1);

            if (_tweeScale != null)
            {
                // Both tweens are set to 0.5 seconds and run backward together.
                _tweeScale.duration = _tweenAlpha.duration = .5f;
                _tweeScale.PlayReverse();
                _tweenAlpha.PlayReverse();
            }

        }

        private bool isCompleted = false;

        public void Destroy()
        {
            // Destroys the window only when its scale is exactly zero, so a call made at any other
            // scale does nothing.
            if (transform.localScale == Vector3.zero)
            {
                Destroy(gameObject);
            }
        }
    }
}
