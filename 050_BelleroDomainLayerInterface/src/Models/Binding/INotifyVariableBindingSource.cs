using System;

namespace Bellero.DomainLayer.Interface.Models.Binding
{
    /// <summary>
    ///     Represents Binding Source with notifying variable (GlobalRegisterSimple or GlobalRegisterState only)
    /// </summary>
    /// <seealso cref="Bellero.DomainLayer.Interface.Models.Binding.IVariableBindingSource" />
    /// <seealso cref="Bellero.DomainLayer.Interface.Models.Binding.IBindingSource" />
    public interface INotifyVariableBindingSource : IVariableBindingSource
    {
        /// <summary>
        ///     Occurs when [variable object updated].
        /// </summary>
        event EventHandler VariableObjectUpdated;
    }
}
