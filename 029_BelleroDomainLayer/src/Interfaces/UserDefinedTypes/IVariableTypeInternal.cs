/*
 * Adds internal members to a variable type: an element type that is either built-in or
 * user-defined, and hooks that raise type-change and name-change notifications.
 */
namespace Bellero.DomainLayer.Interfaces.UserDefinedTypes
{
    using System.ComponentModel;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;

    internal interface IVariableTypeInternal : IVariableType
    {
        VariableTypes ElementVariableTypes { get; set; }

        IVariableType ElementUdtVariableType { get; set; }

        void RaiseVariableTypeChangedEvent(bool firePropertyChanged = true);

        void RaiseVariableTypeNameChangedEvent(PropertyChangedEventArgs args);
    }
}
