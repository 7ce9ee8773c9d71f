namespace Bellero.Core.Common
{
    /// <summary>Features that a licence level can block.</summary>
    public enum ImagineFeatures
    {
        Download,
        Online,
        Optimize
    }
}
