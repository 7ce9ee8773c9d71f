/*
 * Keeps a bindable list of region infos for a language picker in sync with MultiLanguageManager
 * through event-aggregator events, and writes the chosen region back as SelectedRegionID. The
 * subscriptions are made in the constructor. A region-info change reloads the list, a region-ID
 * change selects the matching entry, project creation raises a list change and sets ProjectLoaded,
 * and project closing clears it.
 */
using Bellero.DomainLayer.Interface.Models.Universe;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Multilanguage;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Universe;
using Bellero.Utilities;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Collections.ObjectModel;
using System.Linq;
namespace Bellero.Modules.LanguageTable.ViewModels
{
    public class LanguageSelectionViewModel : BindableBase
    {
        private IRegionInfo _selectedRegionInfo;
        private IEventAggregator mEventAggregator;
        private ITargetService mExServices;
        private bool mProjectLoaded;
        private ObservableCollection<IRegionInfo> mRegionInfoList;
        public LanguageSelectionViewModel(ITargetService exServices, IEventAggregator eventAggregator)
        {
            mExServices = exServices;
            mProjectLoaded = false;
            mEventAggregator = eventAggregator;
            mRegionInfoList = new ObservableCollection<IRegionInfo>();
            InitializeEvents();
        }

        private void InitializeEvents()
        {
            mEventAggregator.GetEvent<RegionInfoChangedEvent>().Subscribe(e => { UpdateRegionInfoList(); });
            // If no entry has that ID, the selection becomes null and the manager is left
            // unchanged.
            mEventAggregator.GetEvent<RegionIDChangedEvent>().Subscribe(e => { SelectedRegionInfo = RegionInfoList.FirstOrDefault(x => x.RegionID == e); });
            mEventAggregator.GetEvent<ProjectCreatedEvent>().Subscribe(e => { OnPropertyChanged("RegionInfoList"); ProjectLoaded = true; });
            mEventAggregator.GetEvent<ClosingProjectEvent>().Subscribe(e => ProjectLoaded = false);
        }
        public bool ProjectLoaded
        {
            get
            {
                return mProjectLoaded;
            }

            set
            {
                SetProperty(ref mProjectLoaded, value);
            }
        }
        public ObservableCollection<IRegionInfo> RegionInfoList
        {
            get
            {
                return mRegionInfoList;
            }
            private set
            {
                SetProperty(ref mRegionInfoList, value);
            }
        }
        public IRegionInfo SelectedRegionInfo
        {
            get
            {
                return _selectedRegionInfo;
            }
            set
            {
                // Only a non-null selection is written back to the manager.
                SetProperty(ref _selectedRegionInfo, value);
                if (SelectedRegionInfo != null)
                {
                    mExServices.MultiLanguageManager.SelectedRegionID = SelectedRegionInfo.RegionID;
                }
            }
        }
        private void UpdateRegionInfoList()
        {
            // The list is cleared and refilled in place, so bindings keep the same collection
            // instance. The stored selected ID is then looked up again, and setting the selection
            // writes that same ID back.
            RegionInfoList.Clear();
            mExServices.MultiLanguageManager.GetRegionInfoList().ForEach(x => RegionInfoList.Add(x));
            SelectedRegionInfo = RegionInfoList.FirstOrDefault(x => x.RegionID == mExServices.MultiLanguageManager.SelectedRegionID);
        }
    }
}
