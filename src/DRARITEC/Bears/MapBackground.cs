/*
 * Parallax background built on EndlessTiles with two tiles. Each frame it shifts sideways in
 * proportion to the followed object's x position, keeps itself unrotated in world space and
 * flattens its tiles onto their local x axis. It can also recolour its sky and background
 * materials.
 */
using UnityEngine;

namespace DRARITEC.Bears
{
    public class MapBackground : EndlessTiles
    {
        [SerializeField]
        private Material _skyMaterial;
        [SerializeField]
        private Material _bgMaterial;
        public float offsetLength = 10f;
    
        private FollowObject _followObject;
        private SpriteRenderer[] _backSprites;
        public override void Awake()
        {
            base.Awake();
            _followObject = GetComponentInParent<FollowObject>();
            _backSprites = GetComponentsInChildren<SpriteRenderer>();
            TileCount = 2;
        }
        public override void Update()
        {
            base.Update();
            var playerpos = _followObject.transform.position;
            // Example: a tile width of 20 and a player x of 50 give 2.5, so with offsetLength 10
            // the local x becomes 25.
            var koef = playerpos.x/_tileSize.x;
            transform.localPosition = new Vector3(koef * offsetLength, transform.localPosition.y, transform.localPosition.z);
            
            transform.rotation = Quaternion.identity;
            foreach (var tile in _tiles)
            {
                // Keeps only the x component and sets local y and z to zero.
                tile.transform.localPosition = tile.transform.localPosition.x * Vector3.right;
            }
        }
        
        protected override void InstantiateTiles()
        {
            base.InstantiateTiles();
            foreach (var tile in _tiles)
            {
                tile.transform.localRotation = Quaternion.identity;
            }
        }
        
        public void SetBacgroundColor(Color color)
        {
            if (_bgMaterial != null)
            {
                // Changes the referenced material itself, so every renderer that uses it is
                // recoloured.
                _bgMaterial.color = color;
            }
        }

        public void SetSkyColor(Color color)
        {
            if (_skyMaterial != null)
            {
                _skyMaterial.color = color;
            }
        }
    }
}
