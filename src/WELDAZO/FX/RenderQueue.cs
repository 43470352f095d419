namespace WELDAZO.FX
{
    /// <summary>
    /// Unity's standard render queue values; a material's queue is one of these plus a shift.
    /// </summary>
    public enum RenderQueue
    {
        Background = 1000,
        Geometry = 2000,
        AlphaTest = 2450,
        Transparent = 3000,
        Overlay = 4000
    }
}
