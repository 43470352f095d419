using UnityEngine;

namespace DRARITEC.Bears
{
    /// <summary>
    /// A point of interest on the map that the AttractionPointer can aim at.
    /// </summary>
    public class AttractiveObject : MonoBehaviour
    {
        public string Name { get; set; }

        public virtual bool IsAvailable
        {
            get { return true; }
        }
    }
}
