/*
 * Internal source of touches and zoom delta, with the same read members as IInputController.
 */
using System.Collections.Generic;

namespace DRARITEC.UserInput
{
    internal interface ITouchProvider
    {
        IEnumerable<Touch> Touches { get; }
        float DeltaZoom { get; }

        void ClearTouches();
        void Update();
    }
}
