/*
 * Each frame writes this object's world Y rotation, from 0 to under 360 degrees, into the first
 * Animator found on it or its children, as "RotationY".
 */
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Bears
{
    public class AngleInAnimController : SceneObject
    {
        public Animator Animator { get; private set; }

        public override void Awake()
        {
            base.Awake();

            Animator = GetComponentInChildren<Animator>();
        }

        public void Update()
        {
            Animator.SetFloat("RotationY", transform.eulerAngles.y);
        }
    }
}
