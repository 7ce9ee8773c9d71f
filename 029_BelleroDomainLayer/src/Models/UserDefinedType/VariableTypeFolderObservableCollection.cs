/*
 * Observable collection of variable type folders that sets startID to 2 before any ids are handed
 * out; GetNextAvailableId only defers to the base allocation.
 */
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;

namespace Bellero.DomainLayer.Models.UserDefinedType
{
    internal class VariableTypeFolderObservableCollection : DataModelObservableCollection<IVarTypeFolder>
    {
        #region Methods

        public VariableTypeFolderObservableCollection()
        {
            startID = 2;
        }

        public override int GetNextAvailableId()
        {
            return base.GetNextAvailableId();
        }
        #endregion Methods
    }
}
