namespace DRARITEC.Unity.DebugUtils
{
    /// <summary>
    /// Settings of the debug line drawer: how lines are rendered, whether they are depth tested
    /// and how long they stay.
    /// </summary>
    public class DebugDraw
    {
        public enum RendererType
        {
            DEBUG
        }

        private static DebugDraw _instance;

        public static DebugDraw Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DebugDraw();
                }
                return _instance;
            }
        }

        public RendererType CurrentRendererType { get; private set; }

        public bool DepthTest { get; set; }

        public float Duration { get; set; }

        public void SetRendererType(RendererType rendererType)
        {
            CurrentRendererType = rendererType;
        }
    }
}
