/*
 * Shared base for the cross-reference finders: it decides whether a binding source is worth
 * reporting and publishes a SearchItemFoundEvent for each reference item found.
 */
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;

namespace Bellero.DomainLayer.Models.CrossReference
{
    public abstract class BaseSearchItemFoundPublisher
    {
        /// <summary>
        /// True (skip) when the source, its value or its element name is null, or the name contains
        /// "[undefined]"; otherwise the source is skipped only if a property match is required and
        /// SearchHelper reports no match.
        /// </summary>
        protected static bool IsBindingSourceNotValid(string property, IBindingSource bindingSource, bool isPropertyMatchRequired)
        {
            if (bindingSource?.SourceValue == null || bindingSource.ElementName == null
                || bindingSource.ElementName.Contains("[undefined]"))
                return true;

            return isPropertyMatchRequired && !SearchHelper.IsPropertiesMatching(property, bindingSource);
        }

        protected void RaiseSearchItemFound(IReferenceItem referenceItem, IEventPublisher eventHandler)
        {
            // A null publisher makes this a no-op.
            eventHandler?.Publish(new SearchItemFoundEvent(referenceItem));
        }
    }
}
