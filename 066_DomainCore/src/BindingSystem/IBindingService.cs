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
    }
}
