using System.Collections.Generic;
using UnityEngine;

namespace DRARITEC.Bears
{
    /// <summary>
    /// A row of TileCount tiles side by side along x. A tile that falls more than half the row
    /// behind the followed object is moved to the front, so the row never ends.
    /// </summary>
    public class EndlessTiles : MonoBehaviour
    {
        [SerializeField]
        private GameObject _tilePrefab;

        /// <summary>
        /// The followed object; by default the FollowObject above this one.
        /// </summary>
        [SerializeField]
        private Transform _target;

        [SerializeField]
        protected Vector3 _tileSize = new Vector3(10, 10, 0);

        protected int TileCount = 3;

        protected List<GameObject> _tiles = new List<GameObject>();

        public virtual void Awake()
        {
            if (_target == null)
            {
                _target = GetComponentInParent<FollowObject>().transform;
            }
        }

        /// <summary>
        /// Tiles are made here, after Awake, so a subclass can change TileCount in its Awake.
        /// </summary>
        public void Start()
        {
            InstantiateTiles();
        }

        public virtual void Update()
        {
            var rowLength = TileCount * _tileSize.x;
            var targetX = _target.position.x;
            foreach (var tile in _tiles)
            {
                var position = tile.transform.position;
                while (position.x < targetX - rowLength / 2)
                {
                    position.x += rowLength;
                }
                while (position.x > targetX + rowLength / 2)
                {
                    position.x -= rowLength;
                }
                tile.transform.position = position;
            }
        }

        protected virtual void InstantiateTiles()
        {
            for (int i = 0; i < TileCount; i++)
            {
                var tile = Instantiate(_tilePrefab);
                tile.transform.SetParent(transform);
                tile.transform.localPosition = Vector3.right * (i * _tileSize.x);
                _tiles.Add(tile);
            }
        }
    }
}
