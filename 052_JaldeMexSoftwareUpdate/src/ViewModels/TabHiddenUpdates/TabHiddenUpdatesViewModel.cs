/*
 * Backs the hidden-updates tab through one lazily created shared instance. Each read of
 * HiddenUpdateViewModels rebuilds the item list from UpdateManager.HiddenUpdates, shows or hides
 * the tab on the main window and clears the select-all box. HiddenUpdatesChanged raises the change
 * notice that makes the bound view read the list again. The unhide command acts on the checked
 * items of the last built list, clears their hidden flag in persistent storage and refreshes the
 * updates tab. Items report their own check changes back through SelectAllIsChecked on this shared
 * instance.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using JaldeMex.SesuBrick;
using JaldeMex.SoftwareUpdate.ViewModels.TabUpdates;

namespace JaldeMex.SoftwareUpdate.ViewModels.TabHiddenUpdates {
   public class TabHiddenUpdatesViewModel : BaseViewModel {
      #region fields

      /// <summary>
      /// Holds the list from the most recent HiddenUpdateViewModels read; the command methods work
      /// on this list, not on a fresh one.
      /// </summary>
      protected ObservableCollection<HiddenUpdateViewModel> CollectionOfHiddenUpdatesViewModels;

      private bool? _selectAllIsChecked;

      private static TabHiddenUpdatesViewModel _instance;

      public static TabHiddenUpdatesViewModel Instance {
         get {
            return _instance ?? (_instance = new TabHiddenUpdatesViewModel());
         }
      }

      #endregion

      #region methods

      public void HiddenUpdatesChanged() {
         this.OnPropertyChanged("HiddenUpdateViewModels");
      }
      #endregion

      #region properties

      /// <summary>
      /// A new list is built on every read, so check states of earlier items are lost and
      /// select-all goes back to false.
      /// </summary>
      public ObservableCollection<HiddenUpdateViewModel> HiddenUpdateViewModels {
          get
          {
              this.CollectionOfHiddenUpdatesViewModels = new ObservableCollection<HiddenUpdateViewModel>();

              if (UpdateManager.HiddenUpdates.Any() && MainWindow.Instance != null)
              {
                  MainWindow.Instance.UnhideHiddenUpdateTab();
              }
              else if (MainWindow.Instance != null)
              {
                  MainWindow.Instance.HideHiddenUpdateTab();
              }

              foreach(ISesuUpdate hiddenUpdate in UpdateManager.HiddenUpdates)
              {
                 this.CollectionOfHiddenUpdatesViewModels.Add(new HiddenUpdateViewModel(hiddenUpdate));
              }

              this.SelectAllIsChecked = false;

              return this.CollectionOfHiddenUpdatesViewModels;
          }
      }

      public ICommand UnhideSelectedUpdates {
         get { return new RelayCommand(this.OnUnhideSelectedUpdates,
                                                                     this.CanExecuteUnhideButton); }
      }

      /// <summary>
      /// Enables the unhide command only while at least one item in the last built list is checked.
      /// </summary>
      public Boolean CanExecuteUnhideButton() {
         return this.CollectionOfHiddenUpdatesViewModels.Any(x => x.IsChecked == true);
      }

      private void OnUnhideSelectedUpdates() {
         foreach(HiddenUpdateViewModel hiddenUpdate in this.CollectionOfHiddenUpdatesViewModels.Where(x => x.IsChecked == true))
         {
            // Set hidden property of current software update to false and persist this entry in registry.
            UpdateManagerPersistent.SetHiddenState(hiddenUpdate.HiddenUpdateInfo[0], false);

            // Runs once for each checked item, after that item's hidden state has been written.
            UpdateManager.PrepareFetchedUpdatesForUse();

            // Refresh data in tabupdate
            if(TabUpdates.TabUpdatesViewModel.HasInstance)
            {
               TabUpdates.TabUpdatesViewModel.Instance.RefreshGui(CheckForUpdatesResult.UpdatesFound);
               Instance.HiddenUpdatesChanged();
            }
         }
      }

      public bool? SelectAllIsChecked {
         get { return this._selectAllIsChecked; }
         set {
            this._selectAllIsChecked = value;
            OnPropertyChanged("SelectAllIsChecked");
         }
      }

      public ICommand SelectUnSelectAllUpdatesCommand {
         get { return new RelayCommand(this.OnSelectAllUpdates); }
      }

      /// <summary>
      /// Setting an item's IsChecked sets SelectAllIsChecked to null, so it is set back after each
      /// item; true checks all items, while false or null unchecks them all.
      /// </summary>
      private void OnSelectAllUpdates() {
          foreach (HiddenUpdateViewModel hiddenUpdate in this.CollectionOfHiddenUpdatesViewModels)
          {
              if(this.SelectAllIsChecked == true && this.SelectAllIsChecked!=null)
              {
                 hiddenUpdate.IsChecked = true;
                 this.SelectAllIsChecked = true;
              }
              else
              {
                 hiddenUpdate.IsChecked = false;
                 this.SelectAllIsChecked = false;
              }
          }
      }
      #endregion
   }
}
