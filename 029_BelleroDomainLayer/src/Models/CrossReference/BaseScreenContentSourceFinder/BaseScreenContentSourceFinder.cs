using System.Collections.Generic;
using System.Threading;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;

namespace Bellero.DomainLayer.Models.CrossReference.BaseScreenContentSourceFinder
{
    /// <summary>
    /// It is a base class for content objects which is used for content source finder.
    /// </summary>
    public abstract class BaseScreenContentSourceFinder : BaseUnloadedSourceFinder
    {
        #region  Public Members
        
                /// <summary>
                /// Initializes a new instance of the <see cref="BaseScreenContentSourceFinder"/> class.
                /// </summary>
                /// <param name="targetService">Service provider for target.</param>
                /// <param name="eventPublisher">Event instance for NotifyObservers.</param>
        protected BaseScreenContentSourceFinder(ITargetService targetService, IEventPublisher eventPublisher)
            : base(targetService, eventPublisher)
        {
        }

        /// <inheritdoc/>
        public override bool IsScript => false;

        /// <summary>
        /// Finds reference items for given search parameters in a single screen or all screens. 
        /// </summary>
        /// <param name="scopeItems">Scope items for all screens scope</param>
        /// <param name="property">The property name</param>
        /// <param name="bindingSource">The binding source</param>
        /// <param name="eventHandler">The event handler</param>
        /// <param name="token">The cancellation token</param>
        /// <param name="isPropertyMatchRequired">Property match required while matching reference item</param>
        protected virtual void FindReferenceItemWithScope(IReadOnlyCollection<IScopeItem> scopeItems, string property, IBindingSource bindingSource, IEventPublisher eventHandler, CancellationToken token, bool isPropertyMatchRequired = true)
        {
            // Invalid sources are dropped before any scope item is visited.
            if (BaseSearchItemFoundPublisher.IsBindingSourceNotValid(property, bindingSource, isPropertyMatchRequired))
            {
                return;
            }

            foreach (var item in scopeItems)
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }

                // Only the first scope item that matches is reported, so a binding source gives at
                // most one result.
                var referenceResult = item.IsMatchSourceInScope(bindingSource);

                if (referenceResult != null)
                {
                    // The flag is set when the source value holds an "IsLanguageTable" key,
                    // whatever its value.
                    referenceResult.SourceItem.IsLanguageId = bindingSource.SourceValue.ContainsKey("IsLanguageTable");
                    RaiseSearchItemFound(referenceResult, eventHandler);
                    return;
                }
            }
        }

        /// <summary>
        /// Gets the binding source value
        /// </summary>
        /// <param name="sourceParameterItem">The source parameter item</param>
        /// <param name="source">The source name</param>
        /// <returns>The binding source</returns>
        protected IDictionary<string, object> GetBindingSourceValue(SourceParameterItem sourceParameterItem, out string source)
        {
            // Source stays null when the parameter is not a binding search or has no "Source"
            // entry.
            source = null;
            if (!(sourceParameterItem is BindingSourceParameterItem bindingSourceParameterItem))
            {
                return null;
            }

            if (!bindingSourceParameterItem.BindingSource.TryGetValue("Source", out source))
            {
                return null;
            }

            // A missing "BindingSourceValue" entry returns null while source may already be set.
            if (!bindingSourceParameterItem.BindingSource.TryGetValue("BindingSourceValue", out IDictionary<string, object> dataValue))
            {
                return null;
            }

            return dataValue;
        }
        #endregion
    }
}
