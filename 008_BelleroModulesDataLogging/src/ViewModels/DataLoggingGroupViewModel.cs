/*
 * Wraps a universe item as a bindable add-group command whose enabled state follows that item's
 * CanCreateGroup flag and is re-queried each time the item raises UpdateButtonsEvent.
 */
using System;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.Modules.DataLogging.ViewModels
{
    public class DataLoggingGroupViewModel : BindableBase
    {
        #region Private

        private DataLoggingUniverseItemViewModel _dataLoggingUniverseItemViewModel;

        #endregion


        #region Public properties

        public DelegateCommand AddGroupCommand { get; }

        #endregion


        #region Constructor

        public DataLoggingGroupViewModel(DataLoggingUniverseItemViewModel dataLoggingUniverseItemViewModel)
        {
            _dataLoggingUniverseItemViewModel = dataLoggingUniverseItemViewModel;
            // Removing the handler before adding it keeps at most one subscription from this
            // instance.
            _dataLoggingUniverseItemViewModel.UpdateButtonsEvent -= OnUpdateButtonTrigger;
            _dataLoggingUniverseItemViewModel.UpdateButtonsEvent += OnUpdateButtonTrigger;

            // The lambda reads CanCreateGroup each time the command is queried, so the value is
            // never cached here.
            AddGroupCommand = new DelegateCommand(AddGroup, () => _dataLoggingUniverseItemViewModel.CanCreateGroup);
        }

        #endregion


        #region Private methods

        private void AddGroup()
        {
            _dataLoggingUniverseItemViewModel.OnDataLoggingGroupAdd();
        }


        private void OnUpdateButtonTrigger(object? sender, EventArgs e)
        {
            // Makes bound controls query CanCreateGroup again.
            AddGroupCommand.RaiseCanExecuteChanged();
        }

        #endregion
    }
}
