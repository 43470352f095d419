/*
 * Holds named FX entries, each a PrefabFX prefab, and plays them from an object pool. Play finds
 * the entry by name, stops any instance already playing under that name, pops a pooled instance
 * with the first mount point's transform, gives every mount point to the instance's IMountableFX,
 * if it has one, and records a PlayingFX under the name. Stop and OnDestroy stop those records,
 * which deactivate the instances and push them back to the pool. GetMountPointsCount reads the
 * prefab so callers such as CompositeFXEvent can size their mount point arrays.
 */
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Unity;
using DRARITEC.Unity.ObjectPool;
using UnityEngine;

namespace DRARITEC.Animation
{
    public class FXContainer : MonoBehaviour
    {
        /// <summary>
        /// New containers start with one entry named "New Entry".
        /// </summary>
        [SerializeField]
        private List<FXContainerEntry> _containerEntries = new List<FXContainerEntry>() {
            new FXContainerEntry(){EntryName = "New Entry"}
        };
        /// <summary>
        /// Keyed by entry name, so each name has at most one playing instance.
        /// </summary>
        private IDictionary<string, PlayingFX> _playingFxs = new Dictionary<string, PlayingFX>();

        public IEnumerable<FXContainerEntry> ContainerEntries { get { return _containerEntries; } }

        public void OnDestroy()
        {
            foreach (var item in _playingFxs)
            {
                item.Value.Stop();
            }
            // Cleared after the loop because a dictionary cannot change while being enumerated.
            _playingFxs.Clear();
        }

        public void AddNewEntry()
        {
            _containerEntries.Add(new FXContainerEntry());
        }

        public void RemoveEntry(FXContainerEntry entry)
        {
            if (_containerEntries.Contains(entry))
            {
                _containerEntries.Remove(entry);
            }
        }

        public void Play(string entryName, IEnumerable<GameObject> mountPoints)
        {
            Debug.LogWarning("Play " + entryName);

            // With duplicate entry names the first in the list wins, here and in
            // GetMountPointsCount.
            var cEntry = _containerEntries.FirstOrDefault(ci => ci.EntryName == entryName);
            if (cEntry == null)
            {
                Debug.LogError(string.Format("Either couldn't find FXEntry for \"{0}\" or something is missing inside it.", entryName)); 
                return;
            }

            if (cEntry.PrefabFX == null)
            {
                Debug.LogError("Missing prefab on " + cEntry.EntryName);
                return;
            }

            if (mountPoints.Count() == 0)
            {
                Debug.LogError("Missing mount point on " + cEntry.EntryName);
                return;
            }

            PlayingFX playingFx;
            // Replaying a name stops the old instance first, which also keeps the Add below from
            // meeting a duplicate key.
            if (_playingFxs.TryGetValue(entryName, out playingFx))
            {
                playingFx.Stop();
                _playingFxs.Remove(entryName);
            }

            var poolObject = PoolManagerSingleton.Pop(cEntry.PrefabFX.gameObject, Vector3.zero, mountPoints.First().transform, true);

            // The popped instance, new or reused from the pool, takes this event's mount points.
            var mountableFx = GetMountableFX(poolObject.Instance);
            if (mountableFx != null)
            {
                // Counts only non-null points, so nulls shift later ones down: [A, null, B] sets A
                // at 0 and B at 1, and with three required the shortfall error below fires.
                int idx = 0;
                foreach (var point in mountPoints)
                {
                    if (point != null)
                        mountableFx.SetMountPoint(idx++, point.transform);
                    else
                        Debug.LogError("Null mount point for '"+ cEntry.EntryName + "'");                    
                }
                if (idx < mountableFx.MountPointsCount)
                    Debug.LogError("Not enougth mount points for '"+ cEntry.EntryName + "'");
            }

            playingFx = new PlayingFX(poolObject);
            // PlayingFX.Play returns the same object, so the stored value is the one just created.
            _playingFxs.Add(entryName, playingFx.Play());
        }

        public void Stop(string entryName)
        {
            Debug.LogWarning("Stop " + entryName);
            PlayingFX playingFx;
            if (_playingFxs.TryGetValue(entryName, out playingFx))
            {
                playingFx.Stop();
                _playingFxs.Remove(entryName);
            }
        }

        /// <summary>
        /// Reads the prefab asset, not a playing instance.
        /// </summary>
        public int GetMountPointsCount(string entryName)
        {
            var cEntry = _containerEntries.FirstOrDefault(ci => ci.EntryName == entryName);
            if (cEntry != null && cEntry.PrefabFX != null)
            {
                var mountableFx = GetMountableFX(cEntry.PrefabFX.gameObject);
                if (mountableFx != null)
                {
                    return mountableFx.MountPointsCount;
                }
            }

            // Entries that are unknown, have no prefab or are not mountable use one mount point, as
            // CompositeFXEvent does.
            return 1;
        }
        
        static IMountableFX GetMountableFX(GameObject fx) 
        {
            // Only the first IMountableFX on the object is used.
            var cmpnts = fx.GetComponents(typeof(IMountableFX));
            if (cmpnts != null && cmpnts.Length > 0)
                return cmpnts[0] as IMountableFX;

            return null;
        }
    }

    [System.Serializable]
    public class FXContainerEntry
    {
        [SerializeField]
        public PrefabFX PrefabFX;

        [SerializeField]
        public string EntryName;
    }

    /// <summary>
    /// Wraps one popped pool object; Play caches its PrefabFX, and Stop only stops and returns to
    /// the pool if Play found an instance.
    /// </summary>
    internal class PlayingFX 
    {
        private readonly PoolObject _poolObject;
        private PrefabFX _prefabFx;

        public PlayingFX(PoolObject poolObject) 
        {
            _poolObject = poolObject;
        }

        public PlayingFX Play()
        {
            if (_poolObject.Instance != null) 
            {
                _prefabFx = _poolObject.Instance.GetComponent<PrefabFX>();
                _prefabFx.Play(null);
            }

            return this;
        }

        public void Stop()
        {
            if (_prefabFx != null) 
            {
                _prefabFx.Stop(true);
                // The instance is turned off before being pushed back to the pool.
                _poolObject.Instance.SetActive(false);
                PoolManagerSingleton.Push(_poolObject, true);
            }
        }
    }
}
