/*
 * An attractive object that becomes available only after its clay OwlState reports destroyed.
 */
using UnityEngine;

namespace DRARITEC.Bears
{
    public class ClayAttractiveObject : AttractiveObject
    {
        [SerializeField]
        private OwlState _clayState;

        public override bool IsAvailable
        {
            get { return _clayState.IsDestroyed; }
        }
    }
}
