/*
 * Reader adding target details: initial screen navigation id, model, series, recipe data direction
 * and user language id.
 */
namespace Bellero.LanreLix.Interfaces.V24
{
    internal interface ITargetServiceReader : IServiceReader
    {
        int InitialScreenNavigationId { get; }
        string GetModelName();
        string GetRecipeDataDirection();
        string GetSeriesName();
        int GetUserLanguageId();
    }
}
