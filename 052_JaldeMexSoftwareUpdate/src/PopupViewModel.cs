using JaldeMex.SoftwareUpdate.ViewModels.TabUpdates;

namespace JaldeMex.SoftwareUpdate
{
    /// <summary>
    /// Data context of the tray popups: the main window they act on and the update a popup is
    /// about.
    /// </summary>
    public class PopupViewModel : BaseViewModel
    {
        private static readonly PopupViewModel _instance = new PopupViewModel();
        private string _updateTitleForNextPopup;

        public static PopupViewModel Instance
        {
            get { return _instance; }
        }

        public ISesuMainWindow MainWindow { get; set; }

        public string UpdateTitleForNextPopup
        {
            get { return _updateTitleForNextPopup; }
            set
            {
                _updateTitleForNextPopup = value;
                OnPropertyChanged("UpdateTitleForNextPopup");
            }
        }
    }
}
