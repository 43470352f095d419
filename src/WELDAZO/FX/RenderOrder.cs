/*
 * Sets the render queue of this renderer's own material instance once, at Start, to the
 * RenderQueue value plus IndexShift; an object without a renderer is left alone.
 */
using UnityEngine;

namespace WELDAZO.FX {
   public class RenderOrder : MonoBehaviour {

        public int IndexShift = 0;
        public RenderQueue RenderQueue = RenderQueue.Geometry;


        public void Start()
        {
            UpdateRenderQueue();
        }

        private void UpdateRenderQueue()
	    {
            if (GetComponent<Renderer>() != null && (GetComponent<Renderer>().material != null))
            {
                GetComponent<Renderer>().material.renderQueue = (int) this.RenderQueue + IndexShift;
            }
        }
   }
}
