using System;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Models.UserDefinedType;

namespace Bellero.DomainLayer.Services.UserDefinedType
{
    /// <summary>
    /// What a variable type asks of the variable type service: its full name and the resolution of its element type name.
    /// </summary>
    internal sealed class VariableTypeServiceModelHandler
    {
        private readonly VariableType _variableType;

        public VariableTypeServiceModelHandler(VariableType variableType)
        {
            _variableType = variableType;
        }

        private IVariableTypeService VariableTypeService => DomainServiceLocator.Default.Resolve<IVariableTypeService>();

        /// <summary>The handler subscribes to nothing, so there is nothing to release.</summary>
        internal void Dispose()
        {
        }

        /// <summary>The type's folder path, then its name (a structure element's after its structure's name).</summary>
        internal string GetFullName()
        {
            return VariableTypeService.GetFullName(_variableType);
        }

        /// <summary>
        /// A built-in type name gives its <see cref="VariableTypes"/>; any other name gives NONE and the user-defined type of that name.
        /// </summary>
        internal void SetElementVariableTypes(string elementTypeName)
        {
            if (Enum.TryParse(elementTypeName, out VariableTypes type) && Enum.IsDefined(typeof(VariableTypes), type) && type != VariableTypes.NONE)
            {
                _variableType.ElementVariableTypes = type;
                _variableType.ElementUdtVariableType = null;
            }
            else
            {
                _variableType.ElementVariableTypes = VariableTypes.NONE;
                _variableType.ElementUdtVariableType = string.IsNullOrEmpty(elementTypeName) ? null : VariableTypeService.GetVariableTypeByName(elementTypeName);
            }
        }
    }
}
