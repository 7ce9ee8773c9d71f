using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.ApplicationServices;
using Bellero.Core.ImportExport;
using Domain.Core.SystemArchitecture;
using SymbolSharing.SymbolSharingModule;

namespace Bellero.Modules.Variables.ViewModels.Symbol
{
	/// <summary>
	/// Dialog view model for importing symbol files.
	/// </summary>
	/// <seealso cref="Bellero.Core.ApplicationServices.DialogViewModelBase" />
	public class ImportSymbolFileDialogViewModel : DialogViewModelBase
	{
		private readonly string _fullPath;
		private readonly string _selectedContainer;
		private SymbolFileInformation _selectedFormat;

		private readonly IDialogService _dialogService;
		private string _source;

		/// <summary>
		/// Gets the dialog's context.
		/// </summary>
		/// <value>
		/// The dialog context.
		/// </value>
		public override DialogContext DialogContext { get; protected set; } = new ImportSymbolDialogContext();

		/// <summary>
		/// Initializes the import file dialog view model.
		/// </summary>
		/// <param name="importFileDialogParams">The import file dialog parameters.</param>
		/// <param name="dialogService">The dialog service.</param>
		public ImportSymbolFileDialogViewModel(SymbolImportFileDialogParams importFileDialogParams, IDialogService dialogService)
		{
			// A null params object leaves FormatList and ScanRates null, and Browse would then
			// fail on them.
			if (importFileDialogParams != null)
			{
				// The lists are copied so that later changes to the caller's lists do not alter
				// the dialog's choices.
				FormatList = new List<SymbolFileInformation>(importFileDialogParams.FormatList);
				ScanRates = new List<string>(importFileDialogParams.ScanRates);

				SelectedEquipment = importFileDialogParams.SelectedEquipment;
				SelectedFormat = importFileDialogParams.SelectedFileFormat;
				// The first scan rate is preselected; an empty list leaves it null.
				SelectedScanRate = ScanRates.FirstOrDefault();

				// An empty or missing source falls back to the remembered folder, while _fullPath
				// keeps the raw value so ExecuteOkAsync can tell whether the user changed the
				// path.
				Source = string.IsNullOrEmpty(importFileDialogParams.Source)
					? DefaultFolderPath.GetInitialFolderPath()
					: importFileDialogParams.Source;

				_selectedContainer = importFileDialogParams.SelectedContainer;
				_fullPath = importFileDialogParams.Source;
			}

			_dialogService = dialogService;

			BrowseCommand = new DelegateCommand(Browse);
		}

		/// <summary>
		/// Gets the browse command.
		/// </summary>
		/// <value>
		/// The browse command.
		/// </value>
		public DelegateCommand BrowseCommand { get; }

		/// <summary>
		/// Gets the format list.
		/// </summary>
		/// <value>
		/// The format list.
		/// </value>
		public IList<SymbolFileInformation> FormatList { get; }

		/// <summary>
		/// Gets the scan rates.
		/// </summary>
		/// <value>
		/// The scan rates.
		/// </value>
		public IList<string> ScanRates { get; }

		/// <summary>
		/// Gets the selected scan rate.
		/// </summary>
		/// <value>
		/// The selected scan rate.
		/// </value>
		public string SelectedScanRate { get; set; }

		/// <summary>
		/// Gets the selected equipment.
		/// </summary>
		/// <value>
		/// The selected equipment.
		/// </value>
		public Equipment SelectedEquipment { get; set; }

		/// <summary>
		/// Gets or sets the selected format.
		/// </summary>
		/// <value>
		/// The selected format.
		/// </value>
		public SymbolFileInformation SelectedFormat
		{
			get => _selectedFormat;
			set => SetProperty(ref _selectedFormat, value);
		}

		/// <summary>
		/// Gets or sets the source.
		/// </summary>
		/// <value>
		/// The source.
		/// </value>
		public string Source
		{
			get => _source;
			set
			{
				SetProperty(ref _source, value);
				// The OK button depends on Source naming an existing file, so its state must be
				// re-evaluated on every change.
				OkCommand.InvalidateCanExecute();
			}
		}

		/// <summary>
		/// Gets or sets the index of the filter.
		/// </summary>
		/// <value>
		/// The index of the filter.
		/// </value>
		public int FilterIndex { get; set; }

		private void Browse(object obj)
		{
			// The filter joins each format's DisplayExtension with "|". For example, two formats
			// give "A|B", so each DisplayExtension must itself hold a complete description and
			// pattern pair.
			var filter = FormatList
				.Skip(1)
				.Aggregate(FormatList.FirstOrDefault()?.DisplayExtension,
					(current, symbolFileInformation) => current + ("|" + symbolFileInformation.DisplayExtension));

			var file = string.IsNullOrEmpty(_fullPath) || !File.Exists(_fullPath) ? string.Empty : Path.GetFileName(_fullPath);
			var initalPath = Path.GetDirectoryName(_fullPath);
			initalPath = !Directory.Exists(initalPath) ? DefaultFolderPath.GetInitialFolderPath() : initalPath;

			var openFileDialogOptions = new OpenFileDialogOptions
			{
				IsMultipleFileSelectionRequired = false,
				Filter = filter,
				FilterIndex = FormatList.IndexOf(SelectedFormat) + 1,
				InitialFileName = file,
				InitialDirectory = initalPath
			};

			var files = _dialogService.ShowOpenFileDialog(openFileDialogOptions);

			if (!files.Any())
			{
				return;
			}

			// The format follows whichever filter the user left active, which assumes the dialog
			// writes the chosen index back into the options object.
			SelectedFormat = FormatList[openFileDialogOptions.FilterIndex - 1];
			Source = files.First();
			// The chosen file's location is remembered as the next default folder.
			DefaultFolderPath.SetInitialFolderPath(Source, true);
		}

		protected override Task<bool> ExecuteOkAsync(object obj)
		{
			//Replace forward slash with backslash
			Source = Source.Replace("/", "\\");

			DialogContext = new ImportSymbolDialogContext
			{
				SourceFileName = Source,
				SelectedFormat = SelectedFormat,
				ScanRate = SelectedScanRate,
				DialogResult = true,
				// Only preserve the selected container if the file path has not changed
				SelectedContainer = _fullPath != Source ? null : _selectedContainer
			};

			return base.ExecuteOkAsync(obj);
		}

		protected override bool CanExecuteOkCommand(object obj)
		{
			// OK is enabled only for a file that exists on disk, and a null Source gives false.
			return File.Exists(Source);
		}
	}
}
