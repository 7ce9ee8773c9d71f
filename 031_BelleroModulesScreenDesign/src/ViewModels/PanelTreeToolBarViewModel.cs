/*
 * Toolbar view model for the panel tree: each command and each Can* flag just forwards to the
 * PanelTreeViewModel given at construction. When that view model raises UpdateButtonsEvent, the
 * toolbar raises PropertyChanged for all seven Can* flags so bound buttons refresh. The commands
 * carry no can-execute delegate, so enabled state comes from the Can* properties instead. Dispose
 * detaches the event handler.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using System;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class PanelTreeToolBarViewModel : BindableBase, IDisposable
    {
        private PanelTreeViewModel panelTreeViewModel;

        public PanelTreeToolBarViewModel(PanelTreeViewModel panelTreeViewModel)
        {
            this.panelTreeViewModel = panelTreeViewModel;
            // The subscription gives the tree view model a reference to this toolbar until Dispose
            // removes it.
            this.panelTreeViewModel.UpdateButtonsEvent += this.UpdateButtonsProperty;
            this.InitializeCommand();
        }

        public DelegateCommand DeletePanelCommand { get; set; }

        public DelegateCommand MoveDownCommand { get; set; }

        public DelegateCommand MoveUpCommand { get; set; }

        public DelegateCommand NewFolderCommand { get; set; }

        public DelegateCommand NewPanelCommand { get; set; }

        public DelegateCommand OpenPanelCommand { get; set; }

        public DelegateCommand RenameCommand { get; set; }

        public bool CanDelete => this.panelTreeViewModel.CanDelete;

        public bool CanMoveDown => this.panelTreeViewModel.CanMoveDown;

        public bool CanMoveUp => this.panelTreeViewModel.CanMoveUp;

        public bool CanNewFolder => this.panelTreeViewModel.CanNewFolder;

        public bool CanNewPanel => this.panelTreeViewModel.CanNewPanel;

        public bool CanOpenPanel => this.panelTreeViewModel.CanOpenPanel;

        public bool CanRename => this.panelTreeViewModel.CanRename;

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the managed path unsubscribes; disposing=false does nothing here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.panelTreeViewModel.UpdateButtonsEvent -= this.UpdateButtonsProperty;
            }
        }

        private void InitializeCommand()
        {
            // Commands wrap the tree view model's methods directly, so any state checks happen
            // there.
            this.OpenPanelCommand = new DelegateCommand(this.panelTreeViewModel.OpenPanel);
            this.NewPanelCommand = new DelegateCommand(this.panelTreeViewModel.NewPanel);
            this.NewFolderCommand = new DelegateCommand(this.panelTreeViewModel.NewFolder);
            this.RenameCommand = new DelegateCommand(this.panelTreeViewModel.RenamePanel);
            this.DeletePanelCommand = new DelegateCommand(this.panelTreeViewModel.DeletePanel);
            this.MoveUpCommand = new DelegateCommand(this.panelTreeViewModel.MoveUp);
            this.MoveDownCommand = new DelegateCommand(this.panelTreeViewModel.MoveDown);
        }

        /// <summary>
        /// Raises every flag at once, since the handler does not know which one changed; the
        /// property-name strings must match the Can* property names.
        /// </summary>
        private void UpdateButtonsProperty(object sender, EventArgs e)
        {
            this.OnPropertyChanged("CanOpenPanel");
            this.OnPropertyChanged("CanNewPanel");
            this.OnPropertyChanged("CanNewFolder");
            this.OnPropertyChanged("CanRename");
            this.OnPropertyChanged("CanDelete");
            this.OnPropertyChanged("CanMoveUp");
            this.OnPropertyChanged("CanMoveDown");
        }
    }
}
