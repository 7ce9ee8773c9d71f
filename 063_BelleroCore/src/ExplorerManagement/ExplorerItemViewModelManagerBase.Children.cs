using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Bellero.Core.ViewManagement;
using Domain.Core.Common;

namespace Bellero.Core.ExplorerManagement
{
    /// <summary>The explorer's branches: a branch added to it gets the explorer as its parent.</summary>
    public abstract partial class ExplorerItemViewModelManagerBase
    {
        private ObservableCollection<ExplorerItemViewModelBase> _explorerItemViewModels;

        /// <summary>The branches of the modules, in the order the explorer shows them.</summary>
        public ObservableCollection<ExplorerItemViewModelBase> ExplorerItemViewModels
        {
            get
            {
                if (_explorerItemViewModels == null)
                {
                    _explorerItemViewModels = new ObservableCollection<ExplorerItemViewModelBase>();
                    _explorerItemViewModels.CollectionChanged += OnExplorerItemViewModelsChanged;
                }

                return _explorerItemViewModels;
            }
        }

        /// <summary>The explorer's own view; the modules show it before they navigate to one of their items.</summary>
        public abstract ViewCompositionKey ExplorerViewCompositionKey { get; }

        /// <summary>The store (project) that the explorer shows.</summary>
        public abstract StoreInfo StoreInfo { get; }

        private void OnExplorerItemViewModelsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems == null)
            {
                return;
            }

            foreach (ExplorerItemViewModelBase item in e.NewItems)
            {
                item.Parent = this;
            }
        }
    }
}
