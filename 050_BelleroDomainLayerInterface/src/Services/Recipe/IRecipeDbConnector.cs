/*
 * Declares the recipe database connector, a data service over recipe families. It builds for a
 * simulation path, saves families together with the recipe control and the variable service, and
 * runs a vacuum.
 */
namespace Bellero.DomainLayer.Interface.Services.Recipe
{
    using System.Collections.Generic;
    using Bellero.DomainLayer.Interface.Models.Recipe;
    using Bellero.DomainLayer.Interface.Services.Variable;

    public interface IRecipeDbConnector : IDataService<IRecipeFamily>
    {
        void OnBuild(string simulationPath, IEnumerable<IRecipeFamily> recipeFamilies);

        void Save(IEnumerable<IRecipeFamily> elements, IRecipeControl recipeControl, IVariableService variableService);

        void RunVacuum();
    }
}
