/*
 * Typed observable collection of IVariableFolder items, adding nothing to its
 * DataModelObservableCollection base.
 */
using Bellero.DomainLayer.Interface.Models.Variable;
namespace Bellero.DomainLayer.Models.Variable
{
    class VariableFolderObservableCollection : DataModelObservableCollection<IVariableFolder>
    {
        public VariableFolderObservableCollection()
        {
        }
    }
}
