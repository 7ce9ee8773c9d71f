/*
 * One-way multi-binding converter that labels a range item with its property name and index.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Bellero.Modules.Converters.Views
{
  public class RangeItemToPropertyNameConverter : IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      // Needs exactly a string followed by an int: for ("Range", 2) it returns "Range 2", and any
      // other input yields null.
      if (values is {Length: 2} && values[0] is string propertyName && values[1] is int rangeItemIndex)
      {
        return $"{propertyName} {rangeItemIndex}";
      }

      return null;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      return Array.Empty<object>();
    }
  }
} // namespace Bellero.Modules.Converters.Views.RangeConverters.cs
