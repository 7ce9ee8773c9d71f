namespace Bellero.LanreLix.Interfaces.V24
{
    /// <summary>
    /// Reads the legacy service XML that holds the recipes.
    /// </summary>
    internal interface IRecipeServiceReader : IServiceReader
    {
    }
}
