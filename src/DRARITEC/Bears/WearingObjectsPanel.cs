/*
 * Panel that fills each slot with a randomly chosen wearable prefab and slides out of view once
 * one of them is placed. Start builds the instances, but attaches placement handlers there only
 * when the wear tutorial is already completed; otherwise SubscribeToEvents has to attach them
 * later. The first placement reports a stats success, plays the tween in reverse with a sound and
 * raises Hided. Show needs Start to have run, since it uses the tweener cached there.
 */
using System;
using System.Collections.Generic;
using DRARITEC.Audio;
using DRARITEC.NetLog;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;


namespace DRARITEC.Bears
{
    public class WearingObjectsPanel : SceneObject
    {
        [SerializeField]
        private PlacableObject[] _prefabs; 

        [SerializeField]
        private GameObject[] _slots;

        private readonly List<PlacableObject> _instances = new List<PlacableObject>();

        public event Action<WearingObjectsPanel> Hided;

        [Dependency]
        public Statistics.StatsCollector StatsCollector { get; set; }

        public void Start()
        {
            _tweener = GetComponentInChildren<TweenPosition>();

            // The index pool is drawn without replacement, so no prefab repeats across slots;
            // there must be at least as many prefabs as slots, or a draw meets an empty pool and
            // indexing fails.
            var numPool = new List<int>(_prefabs.Length);
            for (int i = 0; i < _prefabs.Length; i++)
            {
                numPool.Add(i);
            }

            foreach (var slot in _slots)
            {
                int randNumId = UnityEngine.Random.Range(0, numPool.Count);
                int rand = numPool[randNumId];
                numPool.RemoveAt(randNumId);

                var instance = NGUITools.AddChild(slot, _prefabs[rand].gameObject).GetComponent<PlacableObject>();

                if (WearTutorial.IsCompleted)
                {
                    instance.Placed += WearingObjectPlaced;
                }

                _instances.Add(instance);
            }
        }

        private TweenPosition _tweener;

        public void Show()
        {
            _tweener.PlayForward();
        }

        public void SubscribeToEvents()
        {
            foreach (var instance in _instances)
            {
                instance.Placed += WearingObjectPlaced;
            }
        }

        private void WearingObjectPlaced(PlacableObject obj)
        {
            // Detaching first means each object reports its placement only once.
            obj.Placed -= WearingObjectPlaced;

            StatsCollector.MinigameSuccessfullyComplete("Wearing_" + obj.name);

            // Hiding and the Hided event happen only when Start found a TweenPosition child.
            if (_tweener != null)
            {
                Sound.ClothesBarHid.Play();
                _tweener.PlayReverse();
                OnHided();
            }
        }

        private void OnHided()
        {
            if (Hided != null)
            {
                Hided(this);
            }
        }
    }
}
