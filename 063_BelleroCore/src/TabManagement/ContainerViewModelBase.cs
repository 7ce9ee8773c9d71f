using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Bellero.Core.ViewManagement;
using Bellero.UI.Shared.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Core.TabManagement
{
    /// <summary>
    /// A document that holds several child views and shows one of them: a child is built once from its key and kept
    /// until it is disposed. The edits are the selected child's, as each container hands them on.
    /// </summary>
    public abstract class ContainerViewModelBase : EditableDocumentViewModelBase
    {
        private ViewInfo _selectedViewInfo;

        /// <summary>A container that the container creates without arguments works with the application's service provider.</summary>
        protected ContainerViewModelBase()
            : this(UIServiceProvider.Instance)
        {
        }

        protected ContainerViewModelBase(IUIServiceProvider uiServiceProvider)
            : base(uiServiceProvider)
        {
        }

        /// <summary>The child views built so far.</summary>
        public ObservableCollection<ViewInfo> ViewInfos { get; } = new ObservableCollection<ViewInfo>();

        /// <summary>The child view that is shown.</summary>
        public ViewInfo SelectedViewInfo
        {
            get => _selectedViewInfo;
            protected set => SetProperty(ref _selectedViewInfo, value);
        }

        /// <summary>The child's view model decides whether an object is this document's.</summary>
        public override bool IsObjectHandled(PropertyObject currentObject) =>
            ViewInfos.Select(x => x.ViewModel).OfType<DocumentViewModelBase>().Any(x => x.IsObjectHandled(currentObject));

        /// <summary>The child built from the key, when it was built; else <see langword="null"/>.</summary>
        public ViewInfo GetViewIfAvailable(ViewCompositionKey viewCompositionKey) =>
            ViewInfos.FirstOrDefault(x => Equals(x.ViewCompositionKey, viewCompositionKey));

        /// <summary>The child built from the key: the one built before, else a new one that the container keeps.</summary>
        protected ViewInfo GetViewInfo(ViewCompositionKey viewCompositionKey)
        {
            var viewInfo = GetViewIfAvailable(viewCompositionKey);
            if (viewInfo == null)
            {
                viewInfo = ScreenControllerBase.CreateViewInfo(viewCompositionKey, UiServiceProvider);
                viewInfo.StoreInfo = StoreInfo;
                ViewInfos.Add(viewInfo);
            }

            return viewInfo;
        }

        /// <summary>Shows the child built from the key, building it first when needed.</summary>
        public ViewInfo SetChildView(ViewCompositionKey viewCompositionKey)
        {
            var viewInfo = GetViewInfo(viewCompositionKey);
            SetViewByViewInfo(viewInfo, IsSelected);
            return viewInfo;
        }

        /// <summary>Shows the child, selected along with the container.</summary>
        protected void SetViewByViewInfo(ViewInfo viewInfo, bool isSelected)
        {
            if (SelectedViewInfo?.ViewModel is DockedViewModelBase previous && !ReferenceEquals(previous, viewInfo?.ViewModel))
            {
                previous.IsSelected = false;
            }

            SelectedViewInfo = viewInfo;
            if (viewInfo?.ViewModel is DockedViewModelBase child)
            {
                child.IsSelected = isSelected;
            }

            OnPropertyChanged(nameof(DisplayName));
        }

        /// <summary>Drops the child and disposes its view model and view.</summary>
        protected void DisposeView(ViewInfo viewInfo)
        {
            if (viewInfo == null)
            {
                return;
            }

            ViewInfos.Remove(viewInfo);
            if (ReferenceEquals(SelectedViewInfo, viewInfo))
            {
                SelectedViewInfo = null;
            }

            ScreenControllerBase.DisposeViewInfo(viewInfo);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (var viewInfo in ViewInfos.ToList())
                {
                    DisposeView(viewInfo);
                }
            }

            base.Dispose(disposing);
        }
    }
}
