/*
 * Drives a dialog for choosing and ordering the entries of a list property, kept as two lists:
 * entries in use (SelectedItems) and entries from the property's default list that are not in use
 * (ExcludedItems). Both lists are built from clones, so moving, adding and deleting entries here
 * does not touch the property itself; the new list is read back through Value. Every item's
 * IsSelected change goes to one handler, which keeps at least one in-use entry unselected and
 * refreshes the four editing commands. OK and Cancel only set DialogResult.
 */
namespace Bellero.PropertyInspector.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using Bellero.DomainLayer.Helpers.Extensions;
    using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
    using Bellero.Infrastructure.Dialogs;
    using Bellero.SharedInterfaces.Interfaces;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
    using Bellero.Utilities;

    public sealed class ItemsSelectorViewModel : Confirmation, IInteractionRequestAware, INotifyPropertyChanged, IDialogViewModel, IDefaultWindow, IDisposable
    {
        /// <summary>
        /// Null until OK or Cancel sets it to true or false.
        /// </summary>
        private bool? _dialogResult;

        public ItemsSelectorViewModel(string title, IPropertyObject propObject, IProperty prop)
        {
            this._dialogResult = null;

            this.Title = title;
            // Items are subscribed here and again below, so items that later move between the two
            // lists keep their handler, and Dispose can unsubscribe them from whichever list they
            // end up in.
            this.ExcludedItems = ExcludedItemsOf(propObject, prop);
            foreach (var eI in this.ExcludedItems)
            {
                eI.PropertyChanged += this.OnItemsSelectorItemPropertyChanged;
            }

            this.SelectedItems = SelectedItemsOf(propObject, prop);
            foreach (var sI in this.SelectedItems)
            {
                sI.PropertyChanged += this.OnItemsSelectorItemPropertyChanged;
            }

            this.Add = new DelegateCommand(this.OnAdd, this.CanAdd);
            this.Delete = new DelegateCommand(this.OnDelete, this.CanDelete);
            this.Up = new DelegateCommand(this.OnUp, this.CanUp);
            this.Down = new DelegateCommand(this.OnDown, this.CanDown);
            this.OkCommand = new DelegateCommand(this.OnOk);
            this.CancelCommand = new DelegateCommand(this.OnCancel);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public DelegateCommand Add { get; }

        public DelegateCommand CancelCommand { get; set; }

        public DelegateCommand CloseCommand { get; set; }

        public string ContentWidthHeight { get; set; }

        public DelegateCommand Delete { get; }

        public bool? DialogResult
        {
            get
            {
                return this._dialogResult;
            }

            set
            {
                // Notifies only on a real change, so a second OK after the first raises nothing.
                if (this._dialogResult != value)
                {
                    this._dialogResult = value;
                    this.OnPropertyChanged("DialogResult");
                }
            }
        }

        public string DialogTitle { get; set; }

        public DelegateCommand Down { get; }

        public ObservableCollection<ItemsSelectorItem> ExcludedItems { get; set; }

        public Action FinishInteraction { get; set; }

        public DelegateCommand LoadCommand { get; set; }

        public INotification Notification { get; set; }

        public DelegateCommand OkCommand { get; set; }

        public ObservableCollection<ItemsSelectorItem> SelectedItems { get; set; }

        public DelegateCommand Up { get; }

        public IPropertyValue Value
        {
            get
            {
                // Builds a new list in the current on-screen order, so Up and Down decide the
                // order of the entries that are written back.
                return new ListValue(this.SelectedItems.Select(i => i.Value).ToList());
            }
        }

        public void Dispose()
        {
            foreach (var eI in this.ExcludedItems)
            {
                eI.PropertyChanged -= this.OnItemsSelectorItemPropertyChanged;
            }

            this.ExcludedItems.Clear();

            foreach (var sI in this.SelectedItems)
            {
                sI.PropertyChanged -= this.OnItemsSelectorItemPropertyChanged;
            }

            this.SelectedItems.Clear();
        }

        /// <summary>
        /// Clears IsDefault on the clone and on all its descendants.
        /// </summary>
        private static IProperty CloneOf(IProperty prop)
        {
            var clonedProp = prop.Clone();
            clonedProp.DescendantsAndSelfSafe().ForEach(c => c.IsDefault = false);
            return clonedProp;
        }

        private static ObservableCollection<ItemsSelectorItem> ExcludedItemsOf(IPropertyObject propObject, IProperty prop)
        {
            // The candidates come from the property's default value; if either that value or the
            // current value is not a list, nothing is offered.
            var prevListProp = CloneOf(propObject.DefaultOf(prop)).Value as IListProperty;
            if (prevListProp == null)
            {
                return new ObservableCollection<ItemsSelectorItem>();
            }

            var listProp = prop.Value as IListProperty;
            if (listProp == null)
            {
                return new ObservableCollection<ItemsSelectorItem>();
            }

            // Matches entries by their "Name" entry: a default entry is offered only when no
            // current entry has an equal name.
            return new ObservableCollection<ItemsSelectorItem>(
                prevListProp
                    .Where(p => !listProp.Select(x => x["Name"]).Contains(p["Name"]))
                    .Select(v => new ItemsSelectorItem(v)));
        }

        private static ObservableCollection<ItemsSelectorItem> SelectedItemsOf(IPropertyObject propObject, IProperty prop)
        {
            var listProp = CloneOf(prop).Value as IListProperty;
            if (listProp == null)
            {
                return new ObservableCollection<ItemsSelectorItem>();
            }

            return new ObservableCollection<ItemsSelectorItem>(listProp.Select(v => new ItemsSelectorItem(v)));
        }

        private bool CanAdd()
        {
            return this.ExcludedItems.Any(i => i.IsSelected);
        }

        private bool CanDelete()
        {
            if (this.SelectedItems.All(i => !i.IsSelected))
            {
                return false;
            }

            // Deleting needs at least two in-use entries; with the selection handler, this means
            // the in-use list is never emptied.
            return this.SelectedItems.Count >= 2;
        }

        private bool CanDown()
        {
            if (this.SelectedItems.All(i => !i.IsSelected))
            {
                return false;
            }

            // Down is unavailable once the last entry is selected, because it cannot move further.
            return !this.SelectedItems
                .Where(i => i.IsSelected)
                .Contains(this.SelectedItems.LastOrDefault());
        }

        private bool CanUp()
        {
            if (this.SelectedItems.All(i => !i.IsSelected))
            {
                return false;
            }

            // Up is unavailable once the first entry is selected.
            return !this.SelectedItems
                .Where(i => i.IsSelected)
                .Contains(this.SelectedItems.FirstOrDefault());
        }

        private void OnAdd()
        {
            // The ToList snapshot is needed because the loop removes items from the list it is
            // filtering. Clearing IsSelected raises the item handler, which refreshes the
            // commands.
            foreach (var v in this.ExcludedItems.Where(v => v.IsSelected).ToList())
            {
                v.IsSelected = false;

                this.ExcludedItems.Remove(v);
                this.SelectedItems.Add(v);
            }
        }

        private void OnCancel()
        {
            this.DialogResult = false;
        }

        private void OnCanExecuteChanged()
        {
            this.Add.RaiseCanExecuteChanged();
            this.Delete.RaiseCanExecuteChanged();

            this.Up.RaiseCanExecuteChanged();
            this.Down.RaiseCanExecuteChanged();
        }

        private void OnDelete()
        {
            foreach (var v in this.SelectedItems.Where(v => v.IsSelected).ToList())
            {
                v.IsSelected = false;

                this.SelectedItems.Remove(v);
                this.ExcludedItems.Add(v);
            }
        }

        private void OnDown()
        {
            // Walks the selected entries from the bottom up so each moves into a slot that is
            // already free. Example: [A,B,C,D] with B and C selected: C goes to index 3 giving
            // [A,B,D,C], then B goes to index 2 giving [A,D,B,C].
            foreach (var v in this.SelectedItems.Where(v => v.IsSelected).Reverse().ToList())
            {
                int oldIndex = this.SelectedItems.IndexOf(v);
                int newIndex = oldIndex + 1;

                // A selected entry at the end stops the whole move; CanDown keeps this from being
                // reached from the command.
                if (newIndex >= this.SelectedItems.Count)
                {
                    return;
                }

                this.SelectedItems.Move(oldIndex, newIndex);
            }

            // Move changes only positions, not IsSelected, so no item event fires and the commands
            // must be refreshed here.
            this.OnCanExecuteChanged();
        }

        private void OnItemsSelectorItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // If every in-use entry is selected, the last one is deselected. With one entry left,
            // this makes that entry impossible to select. On an empty list All is true but
            // LastOrDefault is null, so nothing changes. Deselecting raises this handler again,
            // and that second call finds an unselected entry.
            if (this.SelectedItems.All(x => x.IsSelected))
            {
                var item = this.SelectedItems.LastOrDefault();
                if (item != null)
                {
                    item.IsSelected = false;
                }
            }

            this.OnCanExecuteChanged();
        }

        private void OnOk()
        {
            this.DialogResult = true;
        }

        private void OnPropertyChanged(string propName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        private void OnUp()
        {
            // Walks from the top down, so a block moves up together. Example: [A,B,C,D] with B and
            // C selected: B goes to index 0 giving [B,A,C,D], then C goes to index 1 giving
            // [B,C,A,D].
            foreach (var v in this.SelectedItems.Where(v => v.IsSelected).ToList())
            {
                int oldIndex = this.SelectedItems.IndexOf(v);
                int newIndex = oldIndex - 1;

                if (newIndex < 0)
                {
                    return;
                }

                this.SelectedItems.Move(oldIndex, newIndex);
            }

            this.OnCanExecuteChanged();
        }
    }
}
