using UnityDI.SceneObjectBinding;

namespace DRARITEC.UI
{
    /// <summary>
    /// A window that UIController shows over the game. It is a SceneObject so that a popup gets its
    /// dependencies injected when it is instantiated.
    /// </summary>
    public class Popup : SceneObject
    {
        /// <summary>
        /// Called by the popup's close button; the popup is destroyed at the end of the frame.
        /// </summary>
        public virtual void Close()
        {
            Destroy(gameObject);
        }
    }
}
