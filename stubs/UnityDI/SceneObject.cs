// Stand-in for UnityDI's SceneObject (UnityDI.SceneObjectBinding): a MonoBehaviour injected when it wakes.
using UnityEngine;

namespace UnityDI.SceneObjectBinding
{
    public class SceneObject : MonoBehaviour
    {
        public virtual void Awake()
        {
            SceneObjectBuilder.Current.BuildUp(this);
        }
    }
}
