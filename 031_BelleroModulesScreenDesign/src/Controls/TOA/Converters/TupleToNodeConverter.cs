/*
 * A two-way binding converter between an observable collection of string pairs and a collection of
 * Node items for the multiple-select combo box. Item1 maps to Title and Item2 to InternalValue.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Bellero.CommonControls.MultipleSelectComboBox;


namespace Bellero.Modules.ScreenDesign.Controls.TOA.Converters
{
    public class TupleToNodeConverter : IValueConverter
    {
        /// <see cref="System.Windows.Data.IValueConverter.Convert" />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any other type, null included, converts to null.
            if (!(value is ObservableCollection<Tuple<string, string>>))
            {
                return null;
            }
            // A new collection is built on each call, so edits to the result reach the source only
            // through ConvertBack.
            return
                new ObservableCollection<Node>((value as ObservableCollection<Tuple<string, string>>).Select(x => new Node(x.Item1, x.Item2)));
        }

        /// <see cref="System.Windows.Data.IValueConverter.ConvertBack(object, Type, object, CultureInfo)" />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is ObservableCollection<Node>))
            {
                return null;
            }
            // The reverse mapping: Title becomes Item1 and InternalValue becomes Item2.
            return
                new ObservableCollection<Tuple<string, string>>((value as ObservableCollection<Node>).Select(x => new Tuple<string, string>(x.Title, x.InternalValue)));
        }
    }
}
