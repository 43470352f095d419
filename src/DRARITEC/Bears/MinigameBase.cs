/*
 * Provides the base behaviour for a minigame instance placed by LevelLoader. Start derives
 * MinigameName from the clone's object name and reports the start to StatsCollector at the end of
 * the frame. Done acts only once: it reports completion and starts three independent delayed
 * coroutines. These play the victory sound, show an optional effect and show the result screen,
 * which is either a congratulations child or a return to the map.
 */
using System.Collections;
using DRARITEC.Audio;
using DRARITEC.Statistics;
using DRARITEC.UI;
using UnityEngine;
using UnityDI;
using UnityDI.SceneObjectBinding;

namespace DRARITEC.Bears
{
    public class MinigameBase : SceneObject
    {
        protected LevelLoader _levelLoader;
        public MiniGame _miniGame;
        [SerializeField]
        protected GameObject _congratulationsPrefab;
        [SerializeField]
        private GameObject _effect;
        [SerializeField]
        private float _effectDelay;

        [SerializeField]
        private float _showResultScreenDelay = 2;

        [SerializeField]
        private float _victorySoundDelay = 2;

        [Dependency]
        public StatsCollector StatsCollector { get; set; }

        [Dependency]
        public UIController UiController { get; set; }

        public bool IsDone { get; protected set; }

        public string MinigameName { get; protected set; }

        public virtual void Start()
        {
            // The object name must contain "(Clone)", as Instantiate gives; otherwise IndexOf
            // returns -1 and Substring throws. For example, "Level(Clone)" yields "Level".
            var index = name.IndexOf("(Clone)");
            MinigameName += name.Substring(0,index);
            _levelLoader = GetComponentInParent<LevelLoader>();
            StartCoroutine(SendStartSceneStatsCoroutine());
        }

        private IEnumerator SendStartSceneStatsCoroutine()
        {
            yield return new WaitForEndOfFrame();
            StatsCollector.MinigameStarted(MinigameName);
        }

        public virtual void Done()
        {
            // Repeated calls do nothing, so stats and effects are triggered once per instance.
            if (IsDone)
            {
                return;
            }

            IsDone = true;
            SendCompleteMinigameStat();
            
            // The three coroutines run in parallel, each with its own serialized delay.
            StartCoroutine(PlayVictorySound());
            StartCoroutine(ShowEffect());
            StartCoroutine(ShowResultScreenDelay());
        }

        public virtual void SendCompleteMinigameStat()
        {
            StatsCollector.MinigameSuccessfullyComplete(MinigameName);
        }

        public virtual void ShowSelectShapeWnd()
        {
            _levelLoader.ShowSelectShapeWnd();
        }

        private IEnumerator PlayVictorySound()
        {
            yield return new WaitForSeconds(_victorySoundDelay);
            Sound.Victory.Play();
        }

        private IEnumerator ShowEffect()
        {
            if (_effect != null)
            {
                yield return new WaitForSeconds(_effectDelay);
                var firework = Instantiate(_effect);
                // Parented to the minigame's parent, so the effect is not a child of this minigame
                // object.
                firework.transform.parent = transform.parent;
            }
        }

        private IEnumerator ShowResultScreenDelay()
        {
            yield return new WaitForSeconds(_showResultScreenDelay);
            ShowResultScreen();
        }

        protected virtual void ShowResultScreen()
        {
            if (_congratulationsPrefab != null)
            {
                var congratulations = NGUITools.AddChild(gameObject, _congratulationsPrefab);
                // NGUITools.AddChild gives the child this object's layer, so it is moved to the UI
                // layer afterwards.
                congratulations.layer = LayerMask.NameToLayer("UI");
            }
            else
            {
                GoToMap();
            }
        }

        public void GoToMap()
        {
            UiController.GoToMap();
        }
    }
}
