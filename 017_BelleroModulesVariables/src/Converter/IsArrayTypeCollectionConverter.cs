/*
 * Value converter that narrows a collection of variable types to those whose name is non-empty and
 * does not contain the array type identifier; any other value passes through unchanged.
 */
using Bellero.DomainLayer.Constants;
using Bellero.Infrastructure.Interfaces.Variables;
using Bellero.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Bellero.Modules.Variables.Converter
{
	public class IsArrayTypeCollectionConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if(value is IEnumerable<IVariableTypeItem> collection)
			{
				// An item whose name is null or empty is dropped as well, and the kept items are
				// wrapped with ToObservableCollection.
				return collection.Where(type => !string.IsNullOrEmpty(type.Name) && !type.Name.Contains(StringConstants.ArrayTypeIdentifier)).ToObservableCollection();
            }

			return value;
		}

		/// <summary>
		/// Returns the value unchanged, so no filtering is undone.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value;
		}
	}
}
