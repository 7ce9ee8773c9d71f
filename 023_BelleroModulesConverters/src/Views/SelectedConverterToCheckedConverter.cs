using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.Converters.Views
{
  public class SelectedConverterToCheckedConverter : IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      // A null array throws, but the array must still hold at least two items or indexing below
      // throws.
      if (values == null)
      {
        throw new ArgumentNullException(nameof(values));
      }

      // Check if there is a problem with the enumeration items.
      if (values[0] == null || values[1] == null)
      {
        // While either binding is still unresolved the item is shown unchecked.
        return false;
      }

      // Get the menu item that represents an item of the enumeration.
      if (values[0] is not MenuItem menuItem)
      {
        return false;
      }

      // Is this the item that represents the selected value?
      // It will be if its Value is the same as the selected item's Value.
      if (menuItem.DataContext is EnumValueDefinition newSelectedMeasurementType && values[1] is EnumValueDefinition selectedMeasurementType)
      {
        // Values are compared with object.Equals, so boxed values of the same type and value match
        // even when the definitions are different instances.
        return Equals(newSelectedMeasurementType.Value, selectedMeasurementType.Value);
      }

      return false;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      // One-way only: nothing is written back to the sources.
      return Array.Empty<Object>();
    }
  }
} // namespace Bellero.Modules.Converters.Views.ConverterConverters.cs
