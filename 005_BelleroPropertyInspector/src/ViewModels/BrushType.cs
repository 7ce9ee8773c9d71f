namespace Bellero.PropertyInspector.ViewModels
{
    /// <summary>
    /// Fill kinds a brush property can take.
    /// </summary>
    public enum BrushType
    {
        None,
        Solid,
        Pattern,
        LinearGradient,
        RadialGradient,
        Blink
    }
}
