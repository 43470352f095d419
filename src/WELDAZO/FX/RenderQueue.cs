namespace WELDAZO.FX
{
    /// <summary>
    /// Unity's standard render queue values; a material's queue is one of these plus a shift.
    /// </summary>
    public enum RenderQueue
    {
        Geometry = 2000
    }
}
