/*
 * Contract for creating a variables tab view model from an item type and a symbol folder name.
 */
using Bellero.Infrastructure.Defines;

namespace Bellero.Modules.Variables.Interfaces
{
    public interface IVariableViewModelFactory
    {
        IVariablesTabViewModel Create(VariableUniverseItems itemType, string symbolFolderName);
    }
}
