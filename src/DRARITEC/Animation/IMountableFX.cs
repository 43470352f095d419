using UnityEngine;

namespace DRARITEC.Animation
{
    /// <summary>
    /// An effect that is attached to transforms (mount points) given to it by an FXContainer.
    /// </summary>
    public interface IMountableFX
    {
        int MountPointsCount { get; }

        void SetMountPoint(int idx, Transform obj);
    }
}
