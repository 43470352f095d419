/*
 * Loads the minigame list from a text table in Resources, chooses which minigame to show and keeps
 * one instance of it as a child of this object. Awake fills MinigameItems and restores the
 * recent-play queue from StateSerializer before Start shows a random purchased minigame. Each show
 * by name goes through ShowMinigame(string), which updates and saves that queue, loads the prefab
 * and hands it to ShowMinigame(MinigameBase). That overload replaces the instance and tracks the
 * last and current indices, and GetRandomMinigame reads the same queue to avoid repeats.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DRARITEC.Bears.Config;
using DRARITEC.Bears.InApp;
using DRARITEC.State;
using DRARITEC.Statistics;
using DRARITEC.UI;
using UnityEngine;
using UnityDI;
using UnityDI.SceneObjectBinding;
using Random = UnityEngine.Random;

namespace DRARITEC.Bears
{
    public class LevelLoader : SceneObject
    {
        [SerializeField]
        private SelectMinigameWnd _selectMiniGameWnd;

        [SerializeField]
        private UITweener _uiOptionButton;

        [Dependency]
        public IStateSerializer StateSerializer { get; set; }

        [Dependency]
        public StatsCollector StatsCollector { get; set; }

        [Dependency]
        public InAppPurchaseManager InAppManager { get; set; }

        [Dependency]
        public UIController UiController { get; set; }

        private MinigameBase _minigameInstance;
        
        private GameObject _lastWindow;

        [SerializeField]
        protected string ConfigFileName;

        private string[] _minigameResourcesList;
        
        /// <summary>
        /// After ShowMinigame(string) has run, this holds at most the two most recently shown
        /// items, because it dequeues when two are present before it enqueues. The constructor
        /// argument is only an initial capacity.
        /// </summary>
        private Queue<MinigameItem> _recentlyPlayedMinigames = new Queue<MinigameItem>(2);
        public List<MinigameItem> MinigameItems { get; private set; }
        
        /// <summary>
        /// Holds the prefab last loaded from Resources. It is cleared before
        /// Resources.UnloadUnusedAssets so that this field no longer references the previous
        /// prefab.
        /// </summary>
        private UnityEngine.Object _lastLoadedResource;

        public int LastMinigameIndex { get; private set; }
        public int CurrentMinigameIndex { get; private set; }
        public SelectMinigameWnd SelectShapeWnd
        {
            get { return _selectMiniGameWnd; }
        }
        protected MinigameBase InstantiatedMinigame
        {
            get { return _minigameInstance; }
        }

        /// <summary>
        /// Picks among purchased items that are not in the recent history, or when none is left,
        /// that are not the most recent. With a single configured item the filter is bypassed so
        /// that one item is always returned.
        /// </summary>
        public string GetRandomMinigame()
        {
            var purchased = MinigameItems.Where(m => InAppManager.IsPurchased(m.Name));
            // Example: with A, B and C purchased and the queue [A, B], only C is left.
            var items = purchased.Except(_recentlyPlayedMinigames).ToArray();
            if (items.Length == 0)
            {
                // Skip(Count - 1) yields only the newest queue entry, the one enqueued last.
                items = purchased.Except(_recentlyPlayedMinigames.Skip(_recentlyPlayedMinigames.Count - 1)).ToArray();
            }
            var candidates = MinigameItems.Count == 1 ? MinigameItems.ToArray() : items;

            // Math.Max keeps the upper bound at least 1 for Random.Range. With two purchased items
            // both recent, only the most recent one is left out, so at least one purchased item
            // other than the last one must exist.
            var item = candidates[Random.Range(0, Math.Max(1, candidates.Length))];

            return item.Name;
        }

        public void LoadMinigames()
        {
            // ConfigFileName is a Resources path. If the asset is missing or is not text,
            // configurationFile is null and reading .text throws.
            TextAsset configurationFile = Resources.Load(ConfigFileName) as TextAsset;
            using(var textReader = new StringReader(configurationFile.text))
            {
                MinigameItems = new List<MinigameItem>();
                // Skip header row.
                string line = textReader.ReadLine();
                while ((line = textReader.ReadLine()) != null)
                {
                    // The columns are sprite name, prefab path under Resources and shadow sprite
                    // name. A row with fewer than three fields throws IndexOutOfRangeException.
                    string[] split = line.SplitAndTrimLine();
                    MinigameItems.Add(new MinigameItem()
                        {
                            SpriteName = split[0],
                            PathToResourcePrefab = split[1],
                            ShadowSpriteName = split[2],
                        });
                }
            }

            // Saved names are matched against the freshly loaded items, and names that are no
            // longer in the table are ignored.
            String[] mgProgress = StateSerializer.LoadMinigamesProgress();

            if (mgProgress != null)
            {
                foreach (string minigameName in mgProgress)
                {
                    // SingleOrDefault throws if two items share the name, so item names must be
                    // unique.
                    var item = MinigameItems.SingleOrDefault(m => m.Name == minigameName);
                    if (item != null)
                    {
                        _recentlyPlayedMinigames.Enqueue(item);
                    }
                }
            }
        }

        public override void Awake()
        {
            base.Awake();
            // This runs in Awake so that MinigameItems exists before any Start, including this
            // class's, calls ShowMinigame or GetRandomMinigame.
            LoadMinigames();
        }

        public virtual void Start()
        {
            ShowMinigame(GetRandomMinigame());
            // The handler is subscribed after the first minigame is shown. OnGoBack removes
            // itself, so the option button is hidden on the first back event only.
            UiController.OnGoBack += OnGoBack;
        }

        private void OnGoBack()
        {
            UiController.OnGoBack -= OnGoBack;
            HideSelectMinigameButton();
        }

        public void ShowSelectMinigameButton()
        {
            if (_uiOptionButton != null)
            {
                _uiOptionButton.PlayForward();
            }
        }

        public void HideSelectMinigameButton()
        {
            if (_uiOptionButton != null)
            {
                    _uiOptionButton.PlayReverse();
            }
        }

        public void Repeat()
        {
            // Replays by name through ShowMinigame(string), so the repeat also enters the recent
            // queue and is saved.
            ShowMinigame(CurrentMinigameIndex);
        }

        public void ShowRandomMinigame()
        {
            ShowMinigame(GetRandomMinigame());
        }
        public void ShowSelectMinigameWnd()
        {
            ShowSelectShapeWnd();
        }
        public void ShowSelectShapeWnd()
        {
            _selectMiniGameWnd.Open();
        }

        protected void ShowMinigame(MinigameBase minigame)
        {
            var item = MinigameItems.First(item1 => item1.Name == minigame.name);
            item.LastPlayedTime = Time.time;

            // The old instance is destroyed before the new one is created, so only one minigame
            // instance is kept here at a time. LastMinigameIndex becomes -1 when there was no
            // previous instance.
            if (_minigameInstance != null)
            {
                Destroy(_minigameInstance.gameObject);
                LastMinigameIndex = CurrentMinigameIndex;
            }
            else
            {
                LastMinigameIndex = -1;
            }

            CurrentMinigameIndex = MinigameItems.FindIndex(item1 => item1.Name == minigame.name);


            // The new instance is parented under this object with zero local position and unit
            // scale, overriding the prefab's own transform values.
            _minigameInstance = Instantiate(minigame);
            _minigameInstance.transform.SetParent(transform);
            _minigameInstance.transform.localPosition = Vector3.zero;
            _minigameInstance.transform.localScale = Vector3.one;
            // The back and option buttons appear two seconds after each show.
            StartCoroutine(WaitAndEnableButtons());

        }

        private IEnumerator WaitAndEnableButtons()
        {
            yield return new WaitForSeconds(2);
            UiController.ShowBackButton();
            ShowSelectMinigameButton();
        }

        
        public void ShowMinigame(int index)
        {
            // Goes through the name overload so that the recent queue is updated. An index outside
            // MinigameItems throws ArgumentOutOfRangeException.
            ShowMinigame(MinigameItems[index].Name);
        }

        public void ShowMinigame(string minigameName)
        {
            var path = minigameName;

            var item = MinigameItems.FirstOrDefault(item1 => item1.Name == minigameName);
            if (item != null)
            {
                path = item.PathToResourcePrefab;

                // Example: with the queue [A, B], showing C dequeues A and leaves [B, C], which is
                // then saved.
                if (_recentlyPlayedMinigames.Count > 1)
                {
                    _recentlyPlayedMinigames.Dequeue();
                }
                _recentlyPlayedMinigames.Enqueue(item);
                StateSerializer.SaveMinigamesProgress(_recentlyPlayedMinigames.ToArray());
            }

            _lastLoadedResource = null;
            
            Resources.UnloadUnusedAssets();

            _lastLoadedResource = Resources.Load(path);
           
            // If the path does not resolve to a GameObject, minigamePrefab is null and the error
            // is logged.
            var minigamePrefab = _lastLoadedResource as GameObject;

            var minigame = minigamePrefab != null ? minigamePrefab.GetComponent<MinigameBase>() : null;
            if (minigame != null)
            {
                // The loaded prefab component is passed on and instantiated there, not placed in
                // the scene directly.
                ShowMinigame(minigame);
            }
            else
            {
                Debug.LogError("Can not find minigame with name " + minigameName);
            }
        }

        public void DestroyMinigame()
        {
            Destroy(_minigameInstance.gameObject);
        }

        public void ShowWindow(GameObject window)
        {
            // HideLastWindow can reach only the newest window added here.
            _lastWindow = NGUITools.AddChild(gameObject, window);
        }

        public void HideLastWindow()
        {
            // Unity's null check is also true for a window that has already been destroyed.
            if (_lastWindow != null)
            {
                Destroy(_lastWindow);
            }
        }
    }
}
