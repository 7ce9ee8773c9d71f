using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Dialogs;
using Microsoft.Practices.Prism.Commands;
using WPFLocalizeExtension.Extensions;
using SizeToContent = Bellero.Infrastructure.Defines.SizeToContent;
using Localization = Bellero.Infrastructure.Constants.Localization;

namespace Bellero.Modules.ScreenDesign
{
    /// <summary>
    ///     Interaction logic for NewFolderDialog.xaml
    /// </summary>
    public partial class NewFolderDialog : IDialogViewModel, IDefaultWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Dialog result
        /// </summary>
        private bool? _dialogResult;

        /// <summary>
        /// Navigation types by localized name
        /// </summary>
        private Dictionary<string, string> navigationTypeDict = new Dictionary<string, string>();

        /// <summary>
        /// Selected navigation type
        /// </summary>
        private string selectedType;

        /// <summary>
        ///     Constructor
        /// </summary>
        public NewFolderDialog(string[] list)
        {
            // Set before InitializeComponent so bindings in the view resolve against this dialog.
            DataContext = this;
            InitializeComponent();
            OkCommand = new DelegateCommand(OKButton_Click, () => true);
            CancelCommand = new DelegateCommand(CancelButton_Click, () => true);
            ContentWidthHeight = SizeToContent.WidthAndHeight.ToString();
            // Each key from the list is shown by its localized name and mapped back to the key;
            // two keys localizing to the same text make Add throw.
            foreach (string item in list)
            {
                string name = LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly + item);
                navigationTypeDict.Add(name, item);
                NavigationTypeComboBox.Items.Add(name);
            }

            // The first entry is preselected; with an empty list nothing is selected.
            NavigationTypeComboBox.SelectedItem = NavigationTypeComboBox.Items.Cast<object>().FirstOrDefault();
        }

        /// <summary>
        ///     Event invoke if a property is changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///     Cancel dialog command
        /// </summary>
        public DelegateCommand CancelCommand { get; set; }

        /// <summary>
        ///     Close dialog command
        /// </summary>
        public DelegateCommand CloseCommand { get; set; }

        /// <summary>
        ///     The content width and height of window
        /// </summary>
        public string ContentWidthHeight { get; set; }

        /// <summary>
        ///     Dialog result property, false if cancel, true if ok
        /// </summary>
        public bool? DialogResult
        {
            get
            {
                return _dialogResult;
            }

            set
            {
                _dialogResult = value;
                OnPropertyChanged(new PropertyChangedEventArgs("DialogResult"));
            }
        }

        /// <summary>
        ///     String type of the window title
        /// </summary>
        public string DialogTitle
        {
            // The title is read from resources on each get, so the empty setter has no effect.
            get
            {
                return LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly + "WND_NEWFOLDER_TITLE"); 
            }

            set
            {
            }
        }

        /// <summary>
        ///     Load dialog events
        /// </summary>
        public DelegateCommand LoadCommand { get; set; }

        /// <summary>
        ///     Ok dialog command
        /// </summary>
        public DelegateCommand OkCommand { get; set; }

        /// <summary>
        /// Gets or sets the selected navigation type
        /// </summary>
        public string SelectedType
        {
            get
            {
                return selectedType;
            }
            set
            {
                // A localized name is mapped back to its key; any other value is stored as given.
                navigationTypeDict.TryGetValue(value, out string result);
                selectedType = result ?? value;
                OnPropertyChanged(new PropertyChangedEventArgs("SelectedType"));
            }
        }

        /// <summary>
        ///     Event invoke if a property is changed
        /// </summary>
        /// <param name="e">Event arguments</param>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }

        /// <summary>
        ///     Handle cancel button
        /// </summary>
        private void CancelButton_Click()
        {
            DialogResult = false;
        }

        /// <summary>
        ///     Handle ok button
        /// </summary>
        private void OKButton_Click()
        {
            // Assumes an item is selected; with an empty list SelectedItem is null and this
            // throws.
            SelectedType = NavigationTypeComboBox.SelectedItem.ToString();
            DialogResult = true;
        }

    }
}
