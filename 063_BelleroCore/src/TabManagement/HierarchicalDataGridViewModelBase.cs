using System;
using System.Linq;
using Bellero.Core.DataVirtualization;
using Bellero.Core.Events;
using Bellero.ThemesShared.Controls;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Core.TabManagement
{
    /// <summary>
    /// The base of the editors whose grid rows hold rows below them (variables with their array elements and structure
    /// members, data types with their members): its rows come from a <see cref="HierarchicalItemsSourceProvider{T,TService}"/>,
    /// its expanded rows stay while the editor is closed and shown again, and the project's closing resets what the
    /// editor keeps.
    /// </summary>
    public abstract class HierarchicalDataGridViewModelBase<T, TService> : DataGridViewModelBaseWithStateSave<T, TService>
        where T : PropertyObject
        where TService : class, IServiceBase
    {
        private IDisposable _projectClosedSubscription;

        protected HierarchicalDataGridViewModelBase(IUIServiceProvider uiServiceProvider)
            : base(uiServiceProvider)
        {
            _projectClosedSubscription = uiServiceProvider.Resolve<IEventManager>()?.Subscribe<ProjectClosedEventArgs>(_ => OnProjectClosedOverride());
        }

        /// <summary>The grid's rows.</summary>
        public new HierarchicalItemsSourceProvider<T, TService> PageSource
        {
            get => (HierarchicalItemsSourceProvider<T, TService>)base.PageSource;
            protected set => base.PageSource = value;
        }

        /// <summary>The parents whose children are the grid's top rows (the folder the editor shows).</summary>
        protected virtual Guid[] InvisibleParentIds => Array.Empty<Guid>();

        /// <summary>The properties whose change decides whether a row holds rows below it.</summary>
        protected virtual string[] PropertyNamesAffectExpandRow => Array.Empty<string>();

        protected override void InitFilters()
        {
            base.InitFilters();
            PageSource.InvisibleParentIds = InvisibleParentIds;
        }

        /// <summary>The row of the first selected index; null with no selection or a row not read yet.</summary>
        protected GridViewItem GetSelectedGridViewItem() =>
            GetItemByIndex(SelectedRanges?.GetFirstSelectionIndexOrDefault(-1) ?? -1) as GridViewItem;

        /// <summary>Collapses every row and selects the row of <paramref name="idToSelect"/> again.</summary>
        protected void MarkAllItemsCollapsed(Guid? idToSelect)
        {
            PageSource?.MarkAllItemsCollapsed(async () =>
            {
                if (idToSelect.HasValue)
                {
                    await SelectRowByUniqueId(idToSelect.Value).ConfigureAwait(true);
                }
            });
        }

        /// <summary>The project was closed: the editor forgets what it kept of it.</summary>
        protected virtual void OnProjectClosedOverride()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _projectClosedSubscription?.Dispose();
                _projectClosedSubscription = null;
            }

            base.Dispose(disposing);
        }
    }
}
