/*
 * Builds the filter chain that follows the alarm keyword and decides which properties may appear
 * as suggestions.
 */
using System.Collections.Generic;
using Bellero.SharedInterfaces.Defines;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using Bellero.DomainLayer.Services.Alarm;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.Intellisense
{
    public class FilterHelper
    {
        #region Public Methods

        /// <summary>
        /// Returns a new AlarmTypeFilter whose only next step is a new PropertyFilterItem, so each
        /// call gets its own cached state.
        /// </summary>
        public static IList<IFilterItem> CreateNextAlarmFilter()
        {
            IList<IFilterItem> filters = new List<IFilterItem>();
            AlarmTypeFilter alarmTypeFilter = new AlarmTypeFilter();

            PropertyFilterItem propertyFilterItem = new PropertyFilterItem();

            alarmTypeFilter.NextItems = new List<IFilterItem>() { propertyFilterItem };

            filters.Add(alarmTypeFilter);

            return filters;
        }

        /// <summary>
        /// A collection counts as shown if any nested property passes, checked recursively, and an
        /// empty collection is hidden. Any other property needs a Bindable value at or above
        /// ReadWrite in enum order.
        /// </summary>
        public virtual bool CanShowProperty(IPropertyObject obj, IProperty property)
        {
            var propertyCollection = property.Value as IPropertyCollectionCore;
            if (propertyCollection != null)
            {
                foreach (var prop in propertyCollection)
                {
                    if (this.CanShowProperty(obj, prop))
                    {
                        return true;
                    }
                }

                return false;
            }

            return property.Bindable >= Bindable.ReadWrite;
        }

        #endregion
    }
}
