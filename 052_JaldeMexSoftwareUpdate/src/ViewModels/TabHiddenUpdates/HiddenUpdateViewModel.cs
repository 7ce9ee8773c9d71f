using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using JaldeMex.SesuBrick;
using JaldeMex.SoftwareUpdate.ViewModels.TabUpdates;

namespace JaldeMex.SoftwareUpdate.ViewModels.TabHiddenUpdates {
   public class HiddenUpdateViewModel : BaseViewModel {
      #region fields

      private bool _isChecked;

      public event EventHandler UpdateSelectionChanged;

      #endregion

      #region constructors

      public HiddenUpdateViewModel() {
         HiddenUpdateInfo = new ObservableCollection<ISesuUpdate>();
      }

      /// <summary>
      /// Holds exactly one update. OnUnhideUpdate reads index 0, so an instance from the
      /// parameterless constructor would throw there.
      /// </summary>
      public HiddenUpdateViewModel(ISesuUpdate hiddenUpdate) {
         // set update information for software list view
         HiddenUpdateInfo = new ObservableCollection<ISesuUpdate>();
         HiddenUpdateInfo.Add(hiddenUpdate);
      }

      #endregion

      #region properties

      public bool IsChecked {
         get { return this._isChecked; }
         set {
            this._isChecked         = value;

            OnPropertyChanged("IsChecked");
            // Any single change puts the select-all checkbox into the indeterminate state. This
            // also creates the shared tab view model if none exists yet.
            TabHiddenUpdatesViewModel.Instance.SelectAllIsChecked = null;

            OnUpdateSelectionChanged();
         }
      }

      private void OnUpdateSelectionChanged() {
         var handler = this.UpdateSelectionChanged;

         if (handler != null) {
            handler(this, EventArgs.Empty);
         }
      }
      /// <summary>
      ///   This property contains fetched information about
      ///   this device and is displayd in the list view.
      /// </summary>
      public ObservableCollection<ISesuUpdate> HiddenUpdateInfo { get; private set; }

      public ICommand UnhideUpdate {
         // initialize the command with method OnUnhideUpdate
         get { return new RelayCommand(OnUnhideUpdate); }
      }

      private void OnUnhideUpdate() {
         // Set hidden property of current software update to false 
         // and persist this entry in registry.
         UpdateManagerPersistent.SetHiddenState(this.HiddenUpdateInfo[0], false);

         UpdateManager.PrepareFetchedUpdatesForUse();

         // Refresh data in tabupdate
         if (TabUpdates.TabUpdatesViewModel.HasInstance) {
            TabUpdates.TabUpdatesViewModel.Instance.RefreshGui(CheckForUpdatesResult.UpdatesFound);
            TabHiddenUpdatesViewModel.Instance.HiddenUpdatesChanged();
         }
      }

      #endregion
   }
}
