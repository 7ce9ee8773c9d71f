/*
 * Multi-binding converter that shows a text item's text for one table. It expects exactly two
 * values: the text item, then either a table view-model item or a domain table, whose unique id is
 * passed to GetTextById. Any other shape or count yields an empty string, and converting back
 * throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Bellero.Modules.LanguageTable.Views;

public class IndexerToTextConvertor : IMultiValueConverter
{
	public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
	{
		if (values?.Length != 2)
		{
			return string.Empty;
		}

		if (values[0] is not ViewModels.LanguageTextItem languageTextItem)
		{
			return string.Empty;
		}

		Guid? tableId = values[1] switch
		{
			ViewModels.LanguageTableItem languageTableItem => languageTableItem.UniqueId,
			Domain.Core.LanguageManagement.LanguageTable languageTable => languageTable.UniqueId,
			_ => null
		};

		if (tableId.HasValue)
		{
			return languageTextItem.GetTextById(tableId.Value);
		}

		return string.Empty;
	}

	public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
	{
		throw new NotSupportedException();
	}
}
