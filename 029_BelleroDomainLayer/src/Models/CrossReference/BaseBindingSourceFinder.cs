/*
 * Supplies the shared search steps for binding-source finders: a subclass implements FindSource
 * and can call FindReferenceItem, which tries each binding source against the scope items and
 * reports each hit through RaiseSearchItemFound from the base publisher. GetBindingSourceValue
 * extracts the source string and value dictionary from a binding parameter item, and
 * HasScreenScope tests whether any unloaded-screen scope covers all screens. Both loops in
 * FindReferenceItem check the cancellation token, so a cancelled search stops between items.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Bellero.DomainLayer.Models.CrossReference
{
    public abstract class BaseBindingSourceFinder : BaseSearchItemFoundPublisher, ISourceFinder
    {
        #region Public Methods

        public abstract void FindSource(SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token);

        #endregion Public Methods

        /// <summary>
        /// Skips a binding source when IsBindingSourceNotValid returns true for it; otherwise scans
        /// the scopes in order and reports only the first scope that matches, so one binding source
        /// produces at most one hit. Cancellation in the outer loop returns at once, while in the
        /// inner loop it breaks out and the outer check then ends the method.
        /// </summary>
        protected virtual void FindReferenceItem(IReadOnlyCollection<IScopeItem> scopeItems, string property, ICollection<IBindingSource> bindingSources, IEventPublisher eventHandler, CancellationToken token, bool isPropertyMatchRequired = true)
        {
            foreach (var bindingSource in bindingSources)
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }

                if (!IsBindingSourceNotValid(property, bindingSource, isPropertyMatchRequired))
                {
                    foreach (var scopeItem in scopeItems)
                    {
                        if (token.IsCancellationRequested)
                        {
                            break;
                        }

                        var matchedReferenceItem = scopeItem.IsMatchSourceInScope(bindingSource);
                        if (matchedReferenceItem != null)
                        {
                            RaiseSearchItemFound(matchedReferenceItem, eventHandler);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null, with source null, unless the item is a BindingSourceParameterItem with a
        /// "Source" entry; if only "BindingSourceValue" is missing, null is returned but source
        /// still holds the looked-up string.
        /// </summary>
        protected IDictionary<string, object> GetBindingSourceValue(SourceParameterItem sourceParameterItem, out string source)
        {
            source = null;
            if (sourceParameterItem is not BindingSourceParameterItem bindingSourceParameterItem)
            {
                return null;
            }

            if (!bindingSourceParameterItem.BindingSource.TryGetValue("Source", out source))
            {
                return null;
            }

            if (!bindingSourceParameterItem.BindingSource.TryGetValue("BindingSourceValue", out IDictionary<string, object> bindingSourceValues))
            {
                return null;
            }

            return bindingSourceValues;
        }

        /// <summary>
        /// True only if some unloaded-screen scope has the AllScreens scope type.
        /// </summary>
        protected bool HasScreenScope(IReadOnlyCollection<IScopeItem> scopeItems)
        {
            if (scopeItems.Any(x => x is IUnloadedScreenScopeItem screenScope && screenScope.ScopeType == TargetScope.AllScreens))
            {
                return true;
            }

            return false;
        }
    }
}
