/*
 * Backs a modal dialog that lists variables and records the name of the last one selected.
 * ShowDialog passes this instance to the dialog service together with a new
 * VariableSelectorControl view. The OK, Cancel and Close commands only set DialogResult: true for
 * OK and false for the other two. Variables is rebuilt from the variable service on every read,
 * keeping only the variables the service's query provider allows to be shown.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Dialogs;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.PropertyInspector.Defines;
using Bellero.PropertyInspector.Views.BindingSelectors;
using Bellero.Utilities;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Xceed.Wpf.DataGrid;

namespace Bellero.PropertyInspector.ViewModels.BindingSelectors
{
	public class VariableSelectorControlViewModel : BindableBase, IVariableSelectorControlViewModel, IDialogViewModel, IDefaultWindow
	{
		#region Constants and Fields

		private bool? _dialogResult;
        private IDialogService dialogservice;
		private IVariableService variableService;

		#endregion Constants and Fields

		#region Constructors and Destructors

		public VariableSelectorControlViewModel(string title, IDialogService dialogService, IVariableService variableService)
		{
			DialogTitle = title;
			dialogservice = dialogService;
			this.variableService = variableService;
			// The string holds the SizeToContent.WidthAndHeight member name, so the window can
			// size itself to its content.
			ContentWidthHeight = SizeToContent.WidthAndHeight.ToString();
			CloseCommand = new DelegateCommand(HandleCloseCommand);
			OkCommand = new DelegateCommand(HandleOkCommand, () => true);
			CancelCommand = new DelegateCommand(HandleCancelCommand, () => true);
			CloseCommand = new DelegateCommand(HandleCloseCommand, () => true);
			SelectionChangedCommand = new DelegateCommand<object>(OnSelectionChanged, _ => true);
        }

		#endregion Constructors and Destructors

		#region Public Properties

		public DelegateCommand CancelCommand { get; set; }

		public DelegateCommand CloseCommand { get; set; }

		public string ContentWidthHeight { get; set; }

		/// <summary>
		/// SetProperty raises PropertyChanged only when the value actually changes.
		/// </summary>
		public bool? DialogResult
		{
			get { return _dialogResult; }
			set { SetProperty(ref _dialogResult, value); }
		}

		public string DialogTitle { get; set; }

		public DelegateCommand LoadCommand { get; set; }

		public DelegateCommand OkCommand { get; set; }

		/// <summary>
		/// Only OnSelectionChanged sets this, and it keeps its previous value when a selection
		/// yields no item.
		/// </summary>
		public string SelectedVariableName { get; set; }

		public DelegateCommand<object> SelectionChangedCommand { get; private set; }

		public ObservableCollection<VariableItemBindingViewModel> Variables
		{
			get
			{
                // Each read creates new rows for every visible variable, with selection off and no
                // type filtering, so rows are never shared between reads.
                return variableService.Variables.Where(x => variableService.QueryProvider.CanShowVariable(x)).Select(x => new VariableItemBindingViewModel(x, false, VariableSelectorType.None)).ToObservableCollection();
			}
		}

		#endregion Public Properties

		#region Methods

		private void HandleCancelCommand()
		{
			DialogResult = false;
		}

		private void HandleCloseCommand()
		{
			DialogResult = false;
		}

		private void HandleOkCommand()
		{
			DialogResult = true;
		}

		/// <summary>
		/// Accepts either Xceed grid selection-changed event args or a row passed directly. For
		/// event args, only the first added item of the first selection range is used, so a change
		/// that only removes items leaves the name as it was. A null argument also leaves the name
		/// as it was.
		/// </summary>
		private void OnSelectionChanged(object selectedItems)
		{
			var itemAsDataGridSelectionChangedEventArgs = selectedItems as DataGridSelectionChangedEventArgs;
			if (itemAsDataGridSelectionChangedEventArgs != null)
			{
				var addedItems = itemAsDataGridSelectionChangedEventArgs.SelectionInfos.First().AddedItems;
				var selectedItem = (VariableItemBindingViewModel)addedItems.FirstOrDefault();
				SelectedVariableName = selectedItem != null ? selectedItem.Name : SelectedVariableName;
				return;
			}

			var itemAsVariableItemBindingViewModel = (VariableItemBindingViewModel)selectedItems;
			SelectedVariableName = itemAsVariableItemBindingViewModel != null ? itemAsVariableItemBindingViewModel.Name : SelectedVariableName;
		}

		[CoverageExclude]
		public void ShowDialog()
		{
			dialogservice.ShowDialogWindow(new VariableSelectorControl(), this, null);
		}

		#endregion Methods
	}
}
