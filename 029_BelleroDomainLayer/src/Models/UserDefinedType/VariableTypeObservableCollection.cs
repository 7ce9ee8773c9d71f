/*
 * Observable collection of variable types that adds nothing to the base collection's behaviour.
 */
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;

namespace Bellero.DomainLayer.Models.UserDefinedType
{
    internal class VariableTypeObservableCollection : DataModelObservableCollection<IVariableType>
    {
        #region Methods

        public VariableTypeObservableCollection() { }

        #endregion Methods
    }
}
