namespace Bellero.PropertyInspector.ViewModels
{
    /// <summary>
    /// Fill kinds a brush property can take, numbered as the brush's Type holds them (the domain's BrushTypes).
    /// </summary>
    public enum BrushType
    {
        None,
        Solid,
        Pattern,
        RadialGradient,
        LinearGradient,
        Blink,
        PenPattern
    }
}
