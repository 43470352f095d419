/*
 * Fades a renderer out while the injected camera is close and back in once the camera moves away.
 * Awake builds a box from the bounding collider, or from the mesh when none is set, and gives the
 * object its own transparent material. Each Update recenters that box on the object and a cube on
 * the camera; an overlap starts the fade-out coroutine, otherwise the fade-in one. Both coroutines
 * share _isFading and _isVisible, so only one ramp runs at a time and each direction runs once per
 * crossing.
 */
using UnityEngine;
using System.Collections;
using UnityDI.SceneObjectBinding;
using UnityDI;

namespace DRARITEC.Bears
{
    public  class FadableObject : SceneObject
    {
        private Bounds _bounds;
        private Bounds _cameraBounds;
        [SerializeField]
        private Material _transparentMaterial;

        private Material _opaqueMaterial;

        private Renderer _renderer;

        [Dependency]
        public Camera Camera { get; set; }
        private bool _isFading;

        [SerializeField]
        private Collider _boundingCollider;

        [SerializeField]
        private float _fadeoutDistance = 2.0f;

        private bool _isVisible = true;


        public override void Awake()
        {
            base.Awake();
            _bounds = _boundingCollider == null ? GetComponent<MeshFilter>().mesh.bounds : _boundingCollider.bounds;

            // Adds 100 to the half-height, so a camera up to about 100 units above or below the
            // original box still counts as overlapping.
            _bounds.extents += Vector3.up * 100;

            // The size is the full width: a _fadeoutDistance of 2 gives extents of 1, so the
            // camera cube reaches 1 unit each way.
            _cameraBounds = new Bounds(Vector3.zero, Vector3.one * _fadeoutDistance);

            _renderer = GetComponent<Renderer>();
            _opaqueMaterial = _renderer.material;
            // Each object fades its own copy, so objects sharing the transparent material do not
            // set each other's alpha.
            _transparentMaterial = new Material(_transparentMaterial);
        }

        public void Update()
        {
            _cameraBounds = new Bounds(Vector3.zero, Vector3.one * _fadeoutDistance);

            // Replaces the mesh's local center with the world position; the extents stay as
            // computed in Awake.
            _bounds.center = transform.position;
            _cameraBounds.center = Camera.transform.position;

            if (_bounds.Intersects(_cameraBounds))
            {
                FadeOut();
            }
            else
            {
                FadeIn();
            }
        }

        private void FadeOut()
        {
            if (_isVisible)
            {
                StartCoroutine(FadeOutCoroutine());
            }
        }

        private IEnumerator FadeOutCoroutine()
        {
            // FadeOut can start this every frame while the boxes overlap; the _isFading check
            // makes those extra starts end at once.
            if (!_isFading && _isVisible)
            {
                _renderer.material = _transparentMaterial;
                _isFading = true;
                float val = 1;
                while (val > 0)
                {
                    // Steps of 0.1, one per frame end, take the alpha from 1 to about 0 in roughly
                    // ten frames.
                    val -= 0.1f;
                    _transparentMaterial.SetFloat("_Alpha", val);
                    yield return new WaitForEndOfFrame();
                }

                _isFading = false;
                _isVisible = false;
            }
        }

        private IEnumerator FadeInCoroutine()
        {
            if (!_isFading && !_isVisible)
            {
                _isFading = true;

                float val = 0;

                while (val < 1.0f)
                {
                    val += 0.1f;
                    _transparentMaterial.SetFloat("_Alpha", val);
                    yield return new WaitForEndOfFrame();
                }
            }

            // These lines run even when the guard skips the ramp, so the opaque material is
            // restored at once in that case.
            _isFading = false;
            _isVisible = true;

            _renderer.material = _opaqueMaterial;
        }

        private void FadeIn()
        {
            if (!_isVisible && !_isFading)
            {
                StartCoroutine(FadeInCoroutine());
            }
        }
    }
}
