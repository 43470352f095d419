// Stand-in for Unity's Camera (UnityEngine): an orthographic mapping between screen and world points; no rendering.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }

        public float aspect
        {
            get { return (float)pixelWidth / pixelHeight; }
        }

        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : EngineHost.ScreenWidth; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : EngineHost.ScreenHeight; } }

        // The first enabled camera tagged "MainCamera" or named "Main Camera".
        public static Camera main
        {
            get
            {
                foreach (var c in Runtime.SceneComponents<Camera>())
                {
                    // Unity finds the main camera by the "MainCamera" tag alone; the name check is
                    // extra here.
                    if (c.isActiveAndEnabled && (c.CompareTag("MainCamera") || c.name == "Main Camera")) return c;
                }
                return null;
            }
        }

        // The camera rendering right now: none, since nothing renders.
        public static Camera current { get { return null; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float x = (position.x / pixelWidth * 2f - 1f) * orthographicSize * aspect;
            float y = (position.y / pixelHeight * 2f - 1f) * orthographicSize;
            return transform.position + transform.rotation * new Vector3(x, y, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float x = (local.x / (orthographicSize * aspect) + 1f) * 0.5f * pixelWidth;
            float y = (local.y / orthographicSize + 1f) * 0.5f * pixelHeight;
            return new Vector3(x, y, local.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.forward);
        }

        public void Render()
        {
        }
    }
}
