using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Domain.Core.Common;

namespace Domain.Core.BindingSystem
{
    /// <summary>The bindings of a store: what a binding text reads.</summary>
    public interface IBindingService : IServiceBase
    {
        /// <summary>The object the first name of <paramref name="bindingText"/> names (for screen objects, in the screen <paramref name="screenUniqueId"/>); null for none.</summary>
        Task<BindingSource> GetPrimaryBindingSourceAsync(BindingType bindingType, string bindingText, Guid? screenUniqueId = null);

        /// <summary>The bindings that <paramref name="bindingFilter"/> keeps on the objects that <paramref name="targetFilter"/> keeps, each as <paramref name="selector"/> reads it.</summary>
        Task<IList<TResult>> GetByTargetFilterAsync<TResult>(Expression<Func<BindingTarget, bool>> targetFilter, Expression<Func<Binding, bool>> bindingFilter, Expression<Func<Binding, TResult>> selector);
    }
}
