/*
 * Runs its serialized actions when its own child mole is caught. Catched is a static MoleObject
 * event, so every hole hears every catch and filters by reference; OnDestroy unsubscribes so the
 * static event stops calling destroyed holes.
 */
using UnityEngine;

namespace DRARITEC.Bears
{
    public class Hole : MonoBehaviour
    {
        [SerializeField]
        private EventDelegate[] _onCathcedActions;

        public MoleObject MoleObject;

        public virtual void Start()
        {
            MoleObject = GetComponentInChildren<MoleObject>();
            MoleObject.Catched += MoleObjectCatched;
        }

        public void OnDestroy()
        {
            MoleObject.Catched -= MoleObjectCatched;
        }

        private void MoleObjectCatched(MoleObject obj)
        {
            if (obj == MoleObject)
            {
                foreach (var x in _onCathcedActions)
                {
                    x.Execute();
                }
            }
        }
    }
}
