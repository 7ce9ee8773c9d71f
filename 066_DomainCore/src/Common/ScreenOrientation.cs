namespace Domain.Core.Common
{
    /// <summary>How the target panel is mounted.</summary>
    public enum ScreenOrientation
    {
        Landscape,
        Portrait
    }
}
