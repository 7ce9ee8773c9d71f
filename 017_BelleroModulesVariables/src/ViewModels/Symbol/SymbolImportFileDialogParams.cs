using Domain.Core.SystemArchitecture;
using SymbolSharing.SymbolSharingModule;
using System.Collections.Generic;

namespace Bellero.Modules.Variables.ViewModels.Symbol
{
	/// <summary>
	/// Parameters that seed the import symbol dialog. FormatList and ScanRates are fixed at
	/// construction, while the other values are optional presets.
	/// </summary>
	public class SymbolImportFileDialogParams
	{
		/// <summary>
		/// Initializes the import file dialog parameters.
		/// </summary>
		/// <param name="formatList">The format list.</param>
		/// <param name="scanRates">The scan rates.</param>
		public SymbolImportFileDialogParams(IList<SymbolFileInformation> formatList, IList<string> scanRates)
		{
			// The lists are stored by reference; the dialog view model copies them, so later
			// changes here do not reach an open dialog.
			FormatList = formatList;
			ScanRates = scanRates;
		}

		/// <summary>
		/// Gets the format list.
		/// </summary>
		/// <value>
		/// The format list.
		/// </value>
		public IList<SymbolFileInformation> FormatList { get; }

		/// <summary>
		/// Gets or sets the selected equipment.
		/// </summary>
		/// <value>
		/// The selected equipment.
		/// </value>
		public Equipment SelectedEquipment { get; set; }

		/// <summary>
		/// Gets or sets the selected file format.
		/// </summary>
		/// <value>
		/// The selected file format.
		/// </value>
		public SymbolFileInformation SelectedFileFormat { get; set; }

		/// <summary>
		/// Gets the scan rates.
		/// </summary>
		/// <value>
		/// The scan rates.
		/// </value>
		public IList<string> ScanRates { get; }

		/// <summary>
		/// Gets or sets the source.
		/// </summary>
		/// <value>
		/// The source.
		/// </value>
		public string Source { get; set; }

		/// <summary>
		/// Gets or sets the selected container.
		/// </summary>
		/// <value>
		/// The selected container.
		/// </value>
		public string SelectedContainer { get; set; }
	}
}
