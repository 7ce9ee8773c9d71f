namespace Bellero.Infrastructure.Interfaces
{
    /// <summary>
    /// Features of the designer that a licence level can block (IVersionManager.BlockedFeatureList).
    /// </summary>
    public enum ImagineFeatures
    {
        Download,
        Online,
        Optimize
    }
}
