/*
 * Extends IBindingImp with a source change for the expression case; its compatibility flag
 * defaults to false.
 */
using Bellero.DomainLayer.Interface.Services.Binding;

namespace Bellero.DomainLayer.Interfaces.Binding
{
    internal interface IVariableBindingImp : IBindingImp
    {
        void ChangeBindingSourceForExpressionCase(bool handleCompatibility = false);
    }
}
