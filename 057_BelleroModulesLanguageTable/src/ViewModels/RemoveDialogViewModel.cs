/*
 * Backs a remove dialog. The constructor wraps each given region name in an unselected
 * RegionDeleteInfo, and SelectedRegionToDelete later returns the names the user has ticked. The
 * count of texts to delete is only stored and returned.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.Mvvm;

// ReSharper disable once CheckNamespace
namespace Bellero.Modules.LanguageTable.ViewModels
{
    public class RemoveDialogViewModel : BindableBase
    {
        private bool _isLanguageRegionToBeDeleted;
        private IList<RegionDeleteInfo> _languageRegionToBeDeleted;
        private int _languageTextToBeDeletedCount;

        public RemoveDialogViewModel(IList<string> languageRegionList, int languageTextToBeDeletedCount)
        {
            this.LanguageRegionToBeDeleted = new List<RegionDeleteInfo>();

            _languageTextToBeDeletedCount = languageTextToBeDeletedCount;
            // The region-delete option starts switched on.
            this._isLanguageRegionToBeDeleted = true;
            this.CreateLanguageRegionToBeDeleted(languageRegionList);
        }

        public bool IsLanguageRegionToBeDeleted
        {
            get { return _isLanguageRegionToBeDeleted; }
            set
            {
                _isLanguageRegionToBeDeleted = value;
                this.OnPropertyChanged("IsLanguageRegionToBeDeleted");
            }
        }

        public IList<RegionDeleteInfo> LanguageRegionToBeDeleted
        {
            get { return _languageRegionToBeDeleted; }
            set { _languageRegionToBeDeleted = value; }
        }

        public int LanguageTextToBeDeletedCount
        {
            get { return _languageTextToBeDeletedCount; }
            set { _languageTextToBeDeletedCount = value; }
        }

        /// <summary>
        /// Rebuilt on every read, so it reflects the current ticks in list order. For rows en, de
        /// and fr with only de ticked, it returns a list holding de.
        /// </summary>
        public IList<string> SelectedRegionToDelete
        {
            get { return this.PrepareRegionsToBeDeleted(); }
        }

        private void CreateLanguageRegionToBeDeleted(IList<string> regionToBeDeleted)
        {
            // A null name list leaves the row list empty instead of failing.
            if (regionToBeDeleted != null)
            {
                foreach (var rm in regionToBeDeleted)
                {
                    this.LanguageRegionToBeDeleted.Add(new RegionDeleteInfo { RegionData = rm });
                }
            }
        }

        private IList<string> PrepareRegionsToBeDeleted()
        {
            IList<string> regionsToBeDeleted = null;
            if (this.LanguageRegionToBeDeleted != null)
            {
                regionsToBeDeleted = new List<string>();

                foreach (var region in this.LanguageRegionToBeDeleted.Where(x => x.IsSelected))
                {
                    regionsToBeDeleted.Add(region.RegionData);
                }

                return regionsToBeDeleted;
            }

            return null;
        }
    }
}
