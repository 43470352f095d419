namespace DRARITEC.UserInput
{
    /// <summary>
    /// The touch provider of MIGRATION builds; it reads the device's touches as UnityTouchProvider
    /// does.
    /// </summary>
    internal class MigrationTouchProvider : UnityTouchProvider
    {
    }
}
