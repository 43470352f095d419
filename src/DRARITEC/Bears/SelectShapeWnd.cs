/*
 * A scene object whose Start does nothing, so it adds no behavior of its own.
 */
namespace DRARITEC.Bears
{
    using DRARITEC.Generic.Monads;
    using UnityDI.SceneObjectBinding;
    using UnityEngine;

    public class SelectShapeWnd : SceneObject
    {
        private UIScrollView _scrollView;

        private void Start()
        {
        }
    }
}
