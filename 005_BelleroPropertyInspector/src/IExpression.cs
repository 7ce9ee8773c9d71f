/*
 * Contract for an expression string and its resulting binding, prepared from a target property.
 */
using Bellero.DomainLayer.Interface.Models.Binding;

namespace Bellero.PropertyInspector
{
    public interface IExpression
    {
        IBinding BindingResult { get; set; }
        string Expression { get; set; }
        void SetParameter(IBindablePropertyObject targetProperty);
    }
}
