/*
 * Defines two recipe group import dialogs, one for a single group and one for all groups, which
 * differ only in their localized title. Each is a WPF UserControl that acts as its own dialog view
 * model. The XAML-generated InitializeComponent builds the view, the OK and Cancel commands set
 * DialogResult to true or false, and each assignment raises PropertyChanged so anything bound to
 * DialogResult can react. Return pressed inside a text field is marked handled, so typing Enter
 * does not travel further up the element tree.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Bellero.CommonControls.Texts;
using Bellero.Infrastructure.Constants;
using Localization = Bellero.Infrastructure.Constants.Localization;
using Bellero.Infrastructure.Dialogs;
using Bellero.Infrastructure.Interfaces.Recipes;
using Microsoft.Practices.Prism.Commands;
using WPFLocalizeExtension.Extensions;

namespace Bellero.Modules.Recipe.Dialog
{
    public partial class RecipeFamilyGroupImportDialog : UserControl, IDialogViewModel, IDefaultWindow, System.ComponentModel.INotifyPropertyChanged
    {
        public DelegateCommand CancelCommand { get; set; }
        public DelegateCommand CloseCommand { get; set; }
        public string ContentWidthHeight { get; set; }
        public DelegateCommand OkCommand { get; set; }
        public DelegateCommand LoadCommand { get; set; }

        /// <summary>
        /// Created once and exposed only through a getter, so every caller reads and fills the same
        /// list instance for the life of the dialog.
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
                // Raises the notification on every assignment, even when the value has not
                // changed. The property name is a literal and must match the property's real name.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("DialogResult"));
            }
        }
        public RecipeFamilyGroupImportDialog()
        {
            // Both predicates return true, so OK and Cancel are never disabled.
            OkCommand = new DelegateCommand(HandleOkCommand, () => true);
            CancelCommand = new DelegateCommand(HandleCancelCommand, () => true);
            // Stores the enum member's name as text, which here is "WidthAndHeight".
            ContentWidthHeight = Bellero.Infrastructure.Defines.SizeToContent.WidthAndHeight.ToString();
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
        /// <summary>
        /// With no subscribers the event is null, and the call returns without doing anything.
        /// </summary>
        public void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        public string DialogTitle
        {
            // The title is looked up again on every read by joining the recipe localization prefix
            // with a fixed key. The empty setter discards any value written to it.
            get { return LocExtension.GetLocalizedValue<string>(Localization.RecipeLocalizationAssembly + "IMPORT_SINGLE_RECIPE_GROUP"); }
            set { }
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Only Return is examined; every other key is left to the base handling alone.
            if (e.Key == Key.Return)
            {
                // Marking Return from a TextBox or DelayedTextBox as handled stops it bubbling
                // past this control, so Enter typed into a field does not reach the ordinary
                // KeyDown handlers of enclosing elements.
                if (e.OriginalSource is TextBox || e.OriginalSource is DelayedTextBox)
                {
                    e.Handled = true;
                }
            }
        }
    }
    public partial class RecipeFamilyAllGroupsImportDialog : UserControl, IDialogViewModel, IDefaultWindow, System.ComponentModel.INotifyPropertyChanged
    {
        public DelegateCommand CancelCommand { get; set; }
        public DelegateCommand CloseCommand { get; set; }
        public string ContentWidthHeight { get; set; }
        public DelegateCommand OkCommand { get; set; }
        public DelegateCommand LoadCommand { get; set; }

        /// <summary>
        /// Same single shared instance as in the single-group dialog, so callers work on this list
        /// in place.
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
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("DialogResult"));
            }
        }
        /// <summary>
        /// Same construction order and always-enabled commands as the single-group dialog; only the
        /// title key below differs.
        /// </summary>
        public RecipeFamilyAllGroupsImportDialog()
        {
            OkCommand = new DelegateCommand(HandleOkCommand, () => true);
            CancelCommand = new DelegateCommand(HandleCancelCommand, () => true);
            ContentWidthHeight = Bellero.Infrastructure.Defines.SizeToContent.WidthAndHeight.ToString();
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
            // Uses the all-groups key, is read fresh on each access, and ignores writes.
            get { return LocExtension.GetLocalizedValue<string>(Localization.RecipeLocalizationAssembly + "IMPORT_ALL_RECIPE_GROUPS"); }
            set { }
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Return)
            {
                // As in the single-group dialog, Enter typed in a text field stops here rather
                // than bubbling up.
                if (e.OriginalSource is TextBox || e.OriginalSource is DelayedTextBox)
                {
                    e.Handled = true;
                }
            }
        }
    }
}
