/*
 * Represents one region row in the delete dialog, pairing the region's text with a selection flag.
 */
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.Modules.LanguageTable.ViewModels
{
    public class RegionDeleteInfo : BindableBase
    {
        private bool _isSelected;
        private string _regionData;

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                this.OnPropertyChanged("IsSelected");
            }
        }

        public string RegionData
        {
            get { return _regionData; }
            // Unlike IsSelected, this raises no change notification.
            set { _regionData = value; }
        }
    }
}
