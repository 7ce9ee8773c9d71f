/*
 * Code-behind for a dialog that also acts as its own view model: the OK and Cancel commands set
 * DialogResult to true or false, which raises PropertyChanged so whatever hosts the dialog can
 * react. It also exposes a localized title and a size mode. When the items scroll viewer loads,
 * its width is pinned to its measured size.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Dialogs;
using Microsoft.Practices.Prism.Commands;
using WPFLocalizeExtension.Extensions;
using Localization = Bellero.Infrastructure.Constants.Localization;

namespace Bellero.Modules.LanguageTable.Dialog
{
	/// <summary>
	/// Interaction logic for RemoveColumnDialog.xaml
	/// </summary>
	public partial class RemoveColumnDialog : UserControl, IDialogViewModel, IDefaultWindow, INotifyPropertyChanged
	{

		public RemoveColumnDialog()
		{
			// Both commands can always execute.
			OkCommand = new DelegateCommand(HandleOkCommand, () => true);
			CancelCommand = new DelegateCommand(HandleCancelCommand, () => true);
            // Calling ToString on an enum gives the member name, so this stores "WidthAndHeight".
            ContentWidthHeight = Bellero.Infrastructure.Defines.SizeToContent.WidthAndHeight.ToString();
            this.DialogTitle = LocExtension.GetLocalizedValue<string>(Localization.LanguageLocalizationAssembly + "MSG_TABLE_REMOVECOLUMN_TITLE");
			InitializeComponent();
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public DelegateCommand CancelCommand { get; set; }

		public DelegateCommand CloseCommand { get; set; }

		public string ContentWidthHeight { get; set; }

		private bool? _dialogResult;

		public bool? DialogResult
		{
			get { return _dialogResult; }
			// Only DialogResult raises change notification, so the other properties are read
			// exactly as assigned in the constructor.
			set { _dialogResult = value; OnPropertyChanged(new PropertyChangedEventArgs("DialogResult")); }
		}

		public string DialogTitle { get; set; }

		public DelegateCommand LoadCommand { get; set; }

		public DelegateCommand OkCommand { get; set; }

		List<string> selectItems = new List<string>();
		public List<string> SelectItems
		{
			get { return selectItems; }
		}

		public void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, e);
		}

        private void HandleCancelCommand()
		{
            DialogResult = false;
		}
        private void HandleOkCommand()
		{
            DialogResult = true;
        }

        private void ItemsScroll_Loaded(object sender, RoutedEventArgs e)
        {
            ScrollViewer sv = sender as ScrollViewer;
            if (sv != null)
            {
                // Caps the viewer at its first laid-out width plus half a unit, so content that
                // becomes wider later cannot make the viewer grow.
                sv.MaxWidth = sv.ActualWidth + 0.5;
            }
        }
	}
}
