/*
 * Hides minigame markers until the hero taps from far enough away. On each hero touch, every
 * hidden MinigameState reports its distance from the active hero to the MinigamesActivator on its
 * root. In its LateUpdate, the activator takes the smallest distance reported per minigame. If
 * that distance exceeds the threshold, it raises OnActiveted and records the minigame as activated
 * in BearsConfig. Each hidden state whose _miniGame matches then shows itself. The starting
 * visibility comes from BearsConfig once, in the state's first LateUpdate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Bears.Config;
using UnityEngine;

namespace DRARITEC.Bears
{
    public class MinigameState : MonoBehaviour
    {
        public MiniGame _miniGame;
        [SerializeField]
        private Collider _collider;
        [SerializeField]
        private string _meshName;

        private GameObject _mesh;

        private MinigamesActivator _activator;

        private void Start()
        {
            foreach (var hero in EndlessLandscape.Instance.Heroes)
            {
                hero.Touched += Moved;
            }

            // The object must sit under a root that carries a MinigamesActivator.
            _activator = transform.root.GetComponent<MinigamesActivator>();
            _activator.OnActiveted += OnActiveted;
        }

        private void OnActiveted(MiniGame minigame)
        {
            // Only hidden states react, so showing one twice is avoided.
            if (!gameObject.activeInHierarchy && _miniGame == minigame)
            {
                Actived(true);
            }
        }

        private void Moved()
        {
            // Event handlers keep running on an inactive object, which is what lets a hidden state
            // report here.
            if (!gameObject.activeInHierarchy && EndlessLandscape.Instance.ActiveHero != null)
            {
                Vector3 heroPosition = EndlessLandscape.Instance.ActiveHero.transform.position;
                float distance = Vector3.Distance(heroPosition, transform.position);
                _activator.AddDistance(_miniGame, distance);
            }
        }

        private void LateUpdate()
        {
            if (_meshName != null)
            {
                // When no object has this name, _mesh stays null and Actived switches only this
                // object and the collider.
                _mesh = GameObject.Find(_meshName);
            }

            Actived(BearsConfig.IsActivedMiniGame(_miniGame));
            // Disabling the component stops LateUpdate, so the saved state is applied just once.
            enabled = false;
        }

        public void Actived(bool state)
        {
            gameObject.SetActive(state);
            if (_collider != null)
            {
                _collider.gameObject.SetActive(state);
            }

            if (_mesh != null)
            {
                _mesh.SetActive(state);
            }
        }

        private void OnDestroy()
        {
            foreach (var hero in EndlessLandscape.Instance.Heroes)
            {
                hero.Touched -= Moved;
            }
            _activator.OnActiveted -= OnActiveted;
        }
    }

    public class MinigamesActivator : MonoBehaviour
    {
        /// <summary>
        /// Distances reported per minigame since the last LateUpdate; lists are emptied after each
        /// check, but keys stay.
        /// </summary>
        private readonly Dictionary<MiniGame, List<float>> _distanceToMinigame =
            new Dictionary<MiniGame, List<float>>();

        public event Action<MiniGame> OnActiveted;

        [SerializeField]
        private float _distanceForActiveted = 15;

        public void AddDistance(MiniGame miniGame, float distance)
        {
            if (!_distanceToMinigame.ContainsKey(miniGame))
            {
                _distanceToMinigame.Add(miniGame, new List<float>());
            }

            _distanceToMinigame[miniGame].Add(distance);
        }

        private void LateUpdate()
        {
            foreach (var distanceStorage in _distanceToMinigame)
            {
                var distances = distanceStorage.Value;
                if (distances.Count > 0)
                {
                    var minDistance = distances.Min();
                    // With the threshold at 15, reports of 20 and 18 give a minimum of 18 and
                    // activate; reports of 20 and 12 give 12 and do not; with no listener nothing
                    // is activated.
                    if (minDistance > _distanceForActiveted && OnActiveted != null)
                    {
                        OnActiveted.Invoke(distanceStorage.Key);
                        BearsConfig.ActivedMiniGame(distanceStorage.Key, true);
                    }
                    // Cleared whether or not it fired, so each frame's decision rests on that
                    // frame's reports alone.
                    distances.Clear();
                }
            }
        }
    }


}
