using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Domain.Core.Common;

namespace Domain.Core.BindingSystem
{
    /// <summary>The bindings of a store: what a binding text reads.</summary>
    public interface IBindingService : IServiceBase
    {
        /// <summary>The object the first name of <paramref name="bindingText"/> names (for screen objects, in the screen <paramref name="screenUniqueId"/>); null for none.</summary>
        Task<BindingSource> GetPrimaryBindingSourceAsync(BindingType bindingType, string bindingText, Guid? screenUniqueId = null);

        /// <summary>What <paramref name="selector"/> reads of each binding whose target passes <paramref name="targetFilter"/> and that passes <paramref name="bindingFilter"/>.</summary>
        Task<IList<TResult>> GetByTargetFilterAsync<TResult>(Func<BindingTarget, bool> targetFilter, Func<Binding, bool> bindingFilter, Func<Binding, TResult> selector);

        /// <summary>Binds the property of the object <paramref name="bindingInfo"/> names; throws <see cref="BindingException"/> when it cannot.</summary>
        Task<ChangeInfoCollection> SetBindingAsync(BindingInfo bindingInfo, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>Takes the binding of the property <paramref name="propertyFullName"/> of the object <paramref name="objectId"/> away.</summary>
        Task<ChangeInfoCollection> RemoveBindingAsync(Guid objectId, string propertyFullName, System.Threading.CancellationToken cancellationToken = default);
    }
}
