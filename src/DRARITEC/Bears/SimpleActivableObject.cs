using UnityDI.SceneObjectBinding;

namespace DRARITEC.Bears
{
    /// <summary>
    /// Plain activation flag; it does not touch the GameObject's active state.
    /// </summary>
    public class SimpleActivableObject : SceneObject
    {
        private bool _isActive;

        public override void Awake()
        {
            base.Awake();
        }

        public virtual bool IsActive
        {
            get { return _isActive; }
            set { _isActive = value; }
        }
    }
}
