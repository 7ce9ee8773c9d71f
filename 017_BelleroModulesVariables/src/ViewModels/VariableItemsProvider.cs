/*
 * Supplies paged Variable data to the grid and builds a VariableItem for each model through the
 * factory handed to the base constructor. Every query path passes its filters through
 * PreProcessDataSharingFilters: page filters, counts, item pages and distinct property values.
 * That step rewrites a DataSharing filter from enum names into the integer values the store holds.
 * Distinct DataSharing values go the other way, converted from stored values to enum names for
 * display, so the values a user picks can be turned back into integers on the next query.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.DataVirtualization;
using Bellero.Shared.Extensions;
using Domain.Core.Common;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.Variables.ViewModels
{
  public class VariableItemsProvider : HierarchicalItemsSourceProvider<Variable, IVariableService>
  {
    public VariableItemsProvider(StoreInfo storeInfo, IServiceClientFactory serviceClientFactory, IAppEnvService appEnvService, bool showValidationErrors)
      : base(storeInfo, serviceClientFactory, appEnvService, CreateVariableItem, showValidationErrors)
    {
    }

    #region Private methods

    private static VariableItem CreateVariableItem(Variable model)
    {
      return new VariableItem(model);
    }

    #endregion
    #region overridden methods

    protected override IEnumerable<PageFilterItem> GetPageFiltersOverride()
    {
      return PreProcessDataSharingFilters(PageFilters);
    }

    protected override Task<int> GetCountOverrideAsync(PageFilters filters)
    {
      // Counts use the same rewritten filters as item pages, so the total matches the rows
      // returned.
      return Service.GetCountForPagingAsync<Variable>(PreProcessDataSharingFilters(filters));
    }

    protected override Task<IList> GetItemsOverrideAsync(
      PageRequest pageRequest,
      CancellationToken cancellationToken = default)
    {
      // A null request fails before any filter processing or service call.
      if (pageRequest is null)
        throw new ArgumentNullException(nameof(pageRequest));

      // A new PageRequest is built instead of changing the caller's, keeping offset, size and sort
      // order and swapping only the filters.
      var newPageRequest = new PageRequest(pageRequest.Offset,
                pageRequest.PageSize,
                pageRequest.SortDescriptions,
                PreProcessDataSharingFilters(pageRequest.Filters));

      return base.GetItemsOverrideAsync(newPageRequest, cancellationToken);
    }

    protected override async Task<ICollection<object>> GetPropertyValuesOverrideAsync(
      PageFilters filters, string property,
      CancellationToken cancellationToken = default)
    {
      var finalFilters = PreProcessDataSharingFilters(filters);
      var propertyList =
        await Service.GetPropertyValuesAsync<Variable>(property, finalFilters, cancellationToken)
          .ToListAsync(cancellationToken)
          .ConfigureAwait(true);

      // Only DataSharing values are converted to names; every other property's values are returned
      // as the service gave them.
      return property == nameof(Variable.DataSharing)
        ? ConvertDataSharingValuesToString(propertyList)
        : propertyList;
    }

    private static ICollection<object> ConvertDataSharingValuesToString(IReadOnlyCollection<object> propertyList)
    {
      return
        propertyList
          .Select(ToDataSharingEnumName)
          .ToList(propertyList.Count);
    }

    private static object ToDataSharingEnumName(object prop)
    {
      // Values that do not convert to DataSharing are passed through and rendered as their own
      // string form.
      return PrimitiveValueConverter.ConvertToString(
        PrimitiveValueConverter.TryConvert<DataSharing>(prop, out DataSharing dataSharing)
          ? dataSharing
          : prop);
    }

    private static PageFilters PreProcessDataSharingFilters(PageFilters filters)
    {
      //Process filtering of variables by DataSharing
      //The DataSharing property of the variables are stored as int values. 
      //However, we display the variables with the DataSharing values as a combination of names
      //eg: (Task | Process | Station | NotApplicable). 
      //So we need to convert these strings to int values and then query the database. 
      var dataSharingFilterItem = filters.FirstOrDefault(f => f.PropertyName == nameof(Variable.DataSharing));
      if (dataSharingFilterItem == null)
      {
        return filters;
      }

      // Names that fail to parse become default(DataSharing), cast to 0, and Distinct folds them,
      // so two unknown names yield the single id 0.
      var dataSharingIds =
        dataSharingFilterItem.Values.OfType<string>()
          .Select(str =>
              Enum.TryParse(str, out DataSharing dataSharing)
                ? dataSharing
                : default)
          .Select(dataSharing => (int)dataSharing)
          .Distinct()
          .ToList();

      // The list is empty only when the filter holds no string values; then the original filters
      // are used unchanged.
      if (0 == dataSharingIds.Count)
      {
        return filters;
      }

      // Filter-level settings are copied over; other items keep their order, and only the first
      // DataSharing item is replaced in place, keeping its condition type.
      var modifiedFilters = new PageFilters
      {
        SearchText = filters.SearchText,
        IncludeChildrenFor = filters.IncludeChildrenFor,
        UseOr = filters.UseOr,
        UseWildCharSearchByDefault = filters.UseWildCharSearchByDefault
      };

      filters.ForEach(x =>
      {
        if (!ReferenceEquals(x, dataSharingFilterItem))
        {
          modifiedFilters.Add(x);
        }
        else
        {
          modifiedFilters.Add(
            new PageFilterItem(dataSharingFilterItem.PropertyName,
              dataSharingIds, dataSharingFilterItem.ConditionType));
        }
      });

      return modifiedFilters;
    }

    #endregion
  }
}
