/*
 * Each frame sizes the UITexture to its current texture's pixel size, then scales it uniformly by
 * the smaller of its width and height ratios to _back, so it fits inside that widget.
 */
using UnityEngine;

namespace DRARITEC.Bears.Banner
{
    [RequireComponent(typeof(UITexture))]
    public class FitTexture : MonoBehaviour
    {
        private UITexture _texture;
        [SerializeField]
        private UITexture _back;

        public void Start()
        {
            _texture = GetComponent<UITexture>();
        }

        public void Update()
        {
            Texture texture = _texture.mainTexture;
            _texture.width = texture.width;
            _texture.height = texture.height;

            var scaleX = (float)_back.width / _texture.width;
            var scaleY = (float)_back.height / _texture.height;

            // The smaller ratio keeps the whole image visible: a 1024x768 back and a 512x512
            // texture give 2 and 1.5, so a scale of 1.5 yields 768x768.
            if (scaleX < scaleY)
            {
                transform.localScale = new Vector3(scaleX, scaleX, scaleX);
            }
            else
            {
                transform.localScale = new Vector3(scaleY, scaleY, scaleY);
            }
        }
    }
}
