/*
 * A WPF UserControl that serves as its own view model for a selected-recipes dialog. Its OK and
 * Cancel commands set DialogResult to true or false and notify listeners of each change. Unlike
 * the import dialogs, its title is an ordinary auto-property filled once in the constructor, so a
 * caller may overwrite it later.
 */
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using WPFLocalizeExtension.Extensions;
using Bellero.Infrastructure.Constants;
using Localization = Bellero.Infrastructure.Constants.Localization;
using System.Windows.Input;
using Bellero.Infrastructure.Interfaces.Recipes;
using Bellero.Infrastructure.Dialogs;

namespace Bellero.Modules.Recipe.Dialog
{
    public partial class SelectRecipesDialog : UserControl, IDialogViewModel, IDefaultWindow, System.ComponentModel.INotifyPropertyChanged
    {
        public DelegateCommand CancelCommand { get; set; }
        public DelegateCommand CloseCommand { get; set; }
        public string ContentWidthHeight { get; set; }
        public DelegateCommand OkCommand { get; set; }
        public DelegateCommand LoadCommand { get; set; }

        /// <summary>
        /// One list instance exists for the dialog's lifetime, and callers read and change it in
        /// place through the getter.
        /// </summary>
        List<string> selectItems = new List<string>();
        public List<string> SelectItems
        {
            get
            {
                return selectItems;
            }
        }

        Nullable<bool> _dialogResult;
        public Nullable<bool> DialogResult
        {
            get { return _dialogResult; }
            set
            {
                _dialogResult = value;
                // Notification fires on every assignment, including a repeated value.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("DialogResult"));
            }
        }
        public SelectRecipesDialog()
        {
            OkCommand = new DelegateCommand(HandleOkCommand, () => true);
            CancelCommand = new DelegateCommand(HandleCancelCommand, () => true);
            ContentWidthHeight = Bellero.Infrastructure.Defines.SizeToContent.WidthAndHeight.ToString();
            // The title is resolved once at construction, before InitializeComponent, so it
            // reflects the culture active when the dialog is created, not when it is shown.
            DialogTitle = LocExtension.GetLocalizedValue<string>(Localization.RecipeLocalizationAssembly + "TOOLTIP_SELECTED_RECIPES_LABEL");
            InitializeComponent();
        }
        private void HandleCancelCommand()
        {
            DialogResult = false;
        }

        private void HandleOkCommand()
        {
            DialogResult = true;
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        public string DialogTitle
        {
            get;
            set;
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Return)
            {
                // Return coming from a text field is marked handled, so it stops bubbling past
                // this control.
                if (e.OriginalSource is TextBox || e.OriginalSource is Bellero.CommonControls.Texts.DelayedTextBox)
                {
                    e.Handled = true;
                }
            }
        }
    }
}
