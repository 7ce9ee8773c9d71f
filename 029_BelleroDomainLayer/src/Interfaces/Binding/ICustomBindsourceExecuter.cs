/*
 * Turns a BindSourceWrapperNode from the binding expression model into a string.
 */
using Bellero.DomainLayer.Models.Binding.Expression;

namespace Bellero.DomainLayer.Interfaces.Binding
{
    internal interface ICustomBindsourceExecuter
    {
        string Execute(BindSourceWrapperNode bindSourceWrapperNode);
    }
}
