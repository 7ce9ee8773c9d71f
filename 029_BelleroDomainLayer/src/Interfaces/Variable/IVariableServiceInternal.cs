/*
 * Internal extension of the variable service that also handles events. It exposes maintenance
 * operations for type references and value copying, and keeps child variables in step with a
 * parent's name, device address, array setting and type.
 */
namespace Bellero.DomainLayer.Interfaces.Variable
{
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Services.Variable;
    using Bellero.DomainLayer.Interface.Models.Device;
    using Bellero.DomainLayer.Interface.Models.Variable;
    using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;

    internal interface IVariableServiceInternal : IVariableService, IEventHandler
    {
        void AddReference(IVariableInternal variable, IVariableType variableType);

        void CopyValueProperty(IVariable target, IVariable source);

        void DeleteChildren(IVariable variable);

        void RemoveElement(IVariable element);

        void RemoveReference(IVariableInternal variable);

        /// <summary>
        /// variableParent is optional and defaults to null.
        /// </summary>
        void UpdateChildren(IVariable variable, string fullName, string variableParent = null);

        void UpdateDeviceAddressForChildren(IVariable variable, IEquipment equipment);

        void UpdateIsArrayChildren(IVariable variable);

        void UpdateVariableName(IVariable variable, string oldName, string newName);

        void UpdateVariableTypeChange(IVariable variable);

        /// <summary>
        /// Takes a signed change to the variable count, matching ChangeActualCount on the folder
        /// collection.
        /// </summary>
        void ChangeActualCount(int change);
    }
}
