/*
 * Supplies shared helpers for the converters module: localized singular and plural module
 * captions, default "from" and "to" unit values keyed by category value, and navigation arguments
 * that open the converter editor. The two unit tables are looked up separately, so a category must
 * appear in both for a caller to get a full default pair.
 */
using System;
using System.Collections.Generic;
using Bellero.Core;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Domain.Core.Common;

namespace Bellero.Modules.Converters
{
  internal static class ConverterHelper
  {
    public static string ModuleDescriptionSingular => LocalizationTextProvider.Default.GetLocalizedText("Bellero.Converters.Localization", "TXT_CONVERTER");

    public static string ModuleDescriptionPlural => LocalizationTextProvider.Default.GetLocalizedText("Bellero.Converters.Localization", "TXT_CONVERTERS");

    /// <summary>
    /// Maps a category value to its default "from" unit value. For example, category 2 yields 0
    /// here and 1 from the "to" table below.
    /// </summary>
    private static readonly IDictionary<int, int> CategoryFromUnitEnumMapper = new Dictionary<int, int>
    {
      { 0, 5 }, 
      { 1, 9 }, 
      { 2, 0 }, 
      { 3, 15 }, 
      { 4, 22 }, 
      { 5, 33 }
    };

    private static readonly IDictionary<int, int> CategoryToUnitEnumMapper = new Dictionary<int, int>
    {
      { 0, 6 }, 
      { 1, 11 }, 
      { 2, 1 }, 
      { 3, 17 }, 
      { 4, 22 }, 
      { 5, 34 }
    };

    /// <summary>
    /// An unknown category throws instead of falling back to a default, so callers must pass a
    /// value that is in the table.
    /// </summary>
    public static int GetDefaultFromUnitValue(int categoryValue)
    {
      if (!CategoryFromUnitEnumMapper.TryGetValue(categoryValue, out var defaultValue))
      {
        throw Bellero.Shared.Exceptions.KeyNotFoundException(nameof(categoryValue));
      }

      return defaultValue;
    }

    public static int GetDefaultToUnitValue(int categoryValue)
    {
      if (!CategoryToUnitEnumMapper.TryGetValue(categoryValue, out var defaultValue))
      {
        throw Bellero.Shared.Exceptions.KeyNotFoundException(nameof(categoryValue));
      }

      return defaultValue;
    }

    /// <summary>
    /// The view key is always the editor. A converter identifier is attached only when converterId
    /// has a value, so calling with no arguments yields args with no object to navigate to.
    /// </summary>
    public static NavigateToViewEventArgs GetNavigationArgs(Guid? converterId = null, string subType = null, string propertyFullName = null)
    {
      var navigationArgs = new NavigateToViewEventArgs(ViewKeys.UserDefinedConverterEditor);

      if (converterId is not null)
      {
        navigationArgs.ObjectsToNavigate.Add(new NavigationObjectIdentifier(ObjectType.Converter, subType, converterId.Value, null, propertyFullName));
      }

      return navigationArgs;
    }
  }
} // namespace Bellero.Modules.Converters.ConverterHelper.cs
